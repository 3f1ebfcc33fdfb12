// Stand-in server, combo, comment and statistics area: api/Combo (REST while prerendering) and the
// ComboService rpcs, api/Comment and the EntityCommentService rpcs, api/StatisticsCard, the CDN
// card ranking and the CardServiceV4 statistics rpc, all counted from the stored decks.
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;

namespace ApiServer;

public static class ComboArea
{
    public static ComboV2 ConvertToV2(this Combo c) => new() { Id = c.Id, Name = c.Name ?? "", Content = c.Content ?? "", Archetype = c.Archetype ?? "", GameplayTypeId = c.GameplayTypeId, DeckId = c.DeckId, CustomUserId = c.CustomUserId ?? "", IsBreakDown = c.IsBreakDown };

    public static List<Combo> ByArchetypeGameplay(this Store store, string archetype, string gameplay) => store.Where<Combo>(c => c.Archetype == archetype && store.IsGameplay(c.GameplayTypeId, gameplay));

    /// <summary>
    /// How many decks of the archetype and gameplay hold each name that the selector gives.
    /// </summary>
    public static List<(string Name, int Count)> Count(this Store store, string archetype, string gameplay, Func<Deck, IEnumerable<string>> names) =>
        store.Where<Deck>(d => d.Archetype == archetype && store.IsGameplay(d.GameplayTypeId, gameplay)).SelectMany(d => names(d).Distinct()).GroupBy(n => n).Select(g => (g.Key, g.Count())).OrderByDescending(n => n.Item2).ToList();

    public static List<StatisticsCard> CardStatistics(this Store store, string archetype, string gameplay) => store.Count(archetype, gameplay, d => d.AllCards().Select(c => c.Name)).Select(n => new StatisticsCard { Name = n.Name, Count = n.Count, Archetype = archetype }).ToList();

    public static void MapCombo(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Combo");
        api.MapPost("", (Combo combo) => store.Find<GameplayType>(g => g.Id == combo.GameplayTypeId) is null ? Results.BadRequest("Unknown gameplay.") : Results.Ok(store.Add(combo)));
        api.MapGet("hidden/GetComboByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => store.ByArchetypeGameplay(archetype, gameplay));
        api.MapGet("hidden/GetBreakDownComboByArchetypeGameplayAsync/{archetype}/{gameplay}", (string archetype, string gameplay) => store.ByArchetypeGameplay(archetype, gameplay).FirstOrDefault(c => c.IsBreakDown) is { } combo ? Results.Ok(combo) : Results.NotFound());
        api.MapGet("hidden/GetComboByDeckId/{deckId:int}", (int deckId) => store.Where<Combo>(c => c.DeckId == deckId));
        api.MapGet("hidden/GetComboById/{id:int}", (int id) => store.Single<Combo>(c => c.Id == id));
        api.MapGet("hidden/GetComboByUserId/{userId}", (string userId) => store.Where<Combo>(c => c.CustomUserId == userId));
        app.MapGrpcService<ComboGrpc>();

        app.MapGet("api/Comment/{id:int}/{entity}", (int id, string entity) => store.Where<ZENRETIA2.Shared.EntityComment>(c => c.EntityId == id && c.Entity == entity));
        app.MapGrpcService<EntityCommentGrpc>();

        var statistics = app.MapGroup("api/StatisticsCard");
        statistics.MapGet("GetStatisticsCardByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => store.CardStatistics(archetype, gameplay));
        statistics.MapGet("GetStatisticsCardDetail/{card}/{gameplay}", (string card, string gameplay) => store.Where<Deck>(d => store.IsGameplay(d.GameplayTypeId, gameplay)).Select(d => d.Archetype).Distinct().SelectMany(a => store.CardStatistics(a, gameplay)).Where(s => s.Name == card).ToList());
        statistics.MapGet("GetStatisticsSkillByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => store.Count(archetype, gameplay, d => d.Skill is null ? [] : [d.Skill]).Select(n => new StatisticsSkill { Name = n.Name, Count = n.Count }).ToList());
        app.MapGet("storage/Cdn/TopCard/{gameplay}.json", (string gameplay) => store.Where<Deck>(d => store.IsGameplay(d.GameplayTypeId, gameplay)).SelectMany(d => d.AllCards().Select(c => c.Name).Distinct()).GroupBy(n => n).Select(g => new CardStatisticRecord { Name = g.Key, Count = g.Count() }).OrderByDescending(r => r.Count).ToList());
    }
}

public class ComboGrpc(Store store) : ComboService.ComboServiceBase
{
    private static ComboReply Reply(IEnumerable<Combo> combos) => new() { Combos = { combos.Select(c => c.ConvertToV2()) } };

    public override Task<ComboReply> GetComboByArchetypeGameplay(ByArchetypeGameplay request, ServerCallContext context) => Task.FromResult(Reply(store.ByArchetypeGameplay(request.Archetype, request.Slug)));

    public override Task<ComboReply> GetComboByDeckId(RequestComboDeck request, ServerCallContext context) => Task.FromResult(Reply(store.Where<Combo>(c => c.DeckId == request.DeckId)));

    public override Task<ComboReply> GetComboByUserId(RequestComboUser request, ServerCallContext context) => Task.FromResult(Reply(store.Where<Combo>(c => c.CustomUserId == request.UserId)));

    public override Task<ComboV2> GetBreakDownComboByArchetypeGameplay(ByArchetypeGameplay request, ServerCallContext context) => Task.FromResult((store.ByArchetypeGameplay(request.Archetype, request.Slug).FirstOrDefault(c => c.IsBreakDown) ?? throw new RpcException(new Status(StatusCode.NotFound, request.Archetype))).ConvertToV2());

    public override Task<ComboV2> GetComboById(RequestComboId request, ServerCallContext context) => Task.FromResult((store.Find<Combo>(c => c.Id == request.ComboId) ?? throw new RpcException(new Status(StatusCode.NotFound, $"combo {request.ComboId}"))).ConvertToV2());
}

public class EntityCommentGrpc(Store store) : EntityCommentService.EntityCommentServiceBase
{
    public override Task<Empty> CreateComment(ZENRETIA2.Shared.gRPCService.EntityComment request, ServerCallContext context)
    {
        store.Keep(new ZENRETIA2.Shared.EntityComment { Content = request.Content, CustomUserId = request.CustomUserId, EntityId = request.EntityId, Entity = request.Entity });
        return Task.FromResult(new Empty());
    }

    public override Task<CommentReply> GetComment(RequestDeck request, ServerCallContext context) =>
        Task.FromResult(new CommentReply { Comments = { store.Where<ZENRETIA2.Shared.EntityComment>(c => c.EntityId == request.Id && c.Entity == request.Entity).Select(c => new ZENRETIA2.Shared.gRPCService.EntityComment { Content = c.Content ?? "", CustomUserId = c.CustomUserId ?? "", EntityId = c.EntityId, Entity = c.Entity ?? "" }) } });
}
