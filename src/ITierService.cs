/*
 * Async Tier management: list tiers by gameplay slug or list them all, add, edit or delete one,
 * and write or read a change log for a gameplay.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITierService
    {
        Task<List<Tier>> GetTierListByGameplaySlug(string slug);
        Task<List<Tier>> GetAllTier(bool IsInclude);
        Task AddTier(Tier Tier);
        Task EditTier(Tier Tier);
        Task DeleteTier(Tier Tier);
        /// <summary>
        /// Writing the log takes a BanlistHistoryRequest, while reading it returns TierlistHistory
        /// entries.
        /// </summary>
        Task CreateChangeLog(BanlistHistoryRequest banlistHistoryRequest);
        Task<List<TierlistHistory>> GetTierChangeLog(string gameplay);
    }
}
