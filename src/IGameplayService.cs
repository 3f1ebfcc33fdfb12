/*
 * Serves gameplays. The full listing and all writes use GameplayType; the shown, featured and
 * single lookups use GameplayTypeV2, and the last two of these are non-nullable.
 */
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace InterfaceService.Services;

public interface IGameplayService
{
    Task<List<GameplayType>?> GetAllGamePlay();
    Task<List<GameplayTypeV2>?> GetShowGamePlay();
    Task<List<GameplayTypeV2>> GetFeatureGamePlay();
    Task<GameplayTypeV2> GetSingleGameplay(string slug);
    Task AddGameplay(GameplayType game);
    Task EditGameplay(GameplayType game);
    Task DeleteGameplay(GameplayType game);
}
