// Stand-in server, gameplay area: api/Gameplay routes and the GameplayTypeService rpcs.
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService;

namespace ApiServer;

public static class GameplayArea
{
    /// <summary>
    /// The stored gameplay named by slug or name, as a database join would find it.
    /// </summary>
    public static GameplayType Gameplay(this Store store, string slugOrName)
    {
        return store.Find<GameplayType>(g => string.Equals(g.Slug, slugOrName, StringComparison.OrdinalIgnoreCase) || string.Equals(g.Name, slugOrName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The gameplay id is the one of the gameplay named by slug or name.
    /// </summary>
    public static bool IsGameplay(this Store store, int gameplayTypeId, string slugOrName)
    {
        return store.Gameplay(slugOrName)?.Id == gameplayTypeId;
    }

    public static void MapGameplay(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Gameplay");
        api.MapPost("AddGameplay", (GameplayType game) => store.Add(game));
        api.MapPost("EditGameplay", (GameplayType game) => store.Edit(game));
        api.MapPost("DeleteGameplay", (GameplayType game) => store.Delete(game));
        api.MapGet("GetAllGamePlay", () => store.Of<GameplayType>());
        api.MapGet("GetSingleGameplay/{slug}", (string slug) => store.Single<GameplayType>(g => g.Slug == slug));
        api.MapGet("GetShowGamePlay", () => store.Where<GameplayType>(g => g.IsShow));
        api.MapGet("GetFeatureGamePlay", () => store.Where<GameplayType>(g => g.IsFeature));
        app.MapGrpcService<GameplayTypeGrpc>();
    }
}

public class GameplayTypeGrpc(Store store) : GameplayTypeService.GameplayTypeServiceBase
{
    public override Task<GameplayReply> GetSingleGameplay(Request request, ServerCallContext context)
    {
        var game = store.Find<GameplayType>(g => g.Slug == request.Slug) ?? throw new RpcException(new Status(StatusCode.NotFound, request.Slug));
        return Task.FromResult(new GameplayReply { GameplayType = game.ConvertToV2() });
    }

    public override Task<GameplayListReply> GetShowGameplay(Empty request, ServerCallContext context)
    {
        return Task.FromResult(new GameplayListReply { GameplayTypes = { store.Where<GameplayType>(g => g.IsShow).ConvertToV2() } });
    }

    public override Task<GameplayListReply> GetFeatureGameplay(Empty request, ServerCallContext context)
    {
        return Task.FromResult(new GameplayListReply { GameplayTypes = { store.Where<GameplayType>(g => g.IsFeature).ConvertToV2() } });
    }
}
