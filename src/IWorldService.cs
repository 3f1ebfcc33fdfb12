/*
 * Async World access: list worlds by gameplay id or list them all, with a flag to include
 * gameplay, plus add, edit and delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IWorldService
    {
        Task<List<World>> GetWorldByGameplayId(int id);
        Task<List<World>> GetAllWorld(bool IsIncludeGameplay);
        Task AddWorld(World world);
        Task EditWorld(World world);
        Task DeleteWorld(World world);
    }
}
