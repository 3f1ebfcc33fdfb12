/*
 * Async VideoGameplay access: lists by archetype and gameplay names, by deck id, by user id or in
 * full, plus add, edit and delete, each taking the whole entity.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IVideoGameplayService
    {
        /// <summary>
        /// It has the same string parameters as GetAllVideoGameplayByArchetypeGameplay below; the
        /// implementation decides how the two result lists differ.
        /// </summary>
        Task<List<VideoGameplay>> GetVideoGameplayByArchetypeGameplay(string Archetype, string Gameplay);
        Task<List<VideoGameplay>> GetAllVideoGameplayByArchetypeGameplay(string Archetype, string Gameplay);
        Task<List<VideoGameplay>> GetVideoGameplayByDeckId(int id);
        Task<List<VideoGameplay>> GetAllVideoGameplay(bool IsInclude);
        /// <summary>
        /// The user id here is a string, matching the user-id queries in the tournament service.
        /// </summary>
        Task<List<VideoGameplay>> GetVideoGameplayByUserId(string UserId);

        Task AddVideoGameplay(VideoGameplay VideoGameplay);
        Task EditVideoGameplay(VideoGameplay VideoGameplay);
        Task DeleteVideoGameplay(VideoGameplay VideoGameplay);
    }
}
