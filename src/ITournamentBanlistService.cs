/*
 * Tournament banlists: read a tournament's Card list, or save a TournamentBanlist, both async, and
 * get dropdown options synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITournamentBanlistService
    {
        Task<List<Card>> GetBanlistByTournamentId(int id);
        Task SaveBanlist(TournamentBanlist tournamentBanlist);
        /// <summary>
        /// This is the only synchronous member, so callers get the options without awaiting.
        /// </summary>
        List<SelectDropDown> GetCurrentBanlistOption();
    }
}
