// Stand-in server, archetype and box area: api/Archetype and api/Box routes, the CDN archetype
// file of a gameplay, and the DeckArchetypeService rpcs (V2 and V3).
using Grpc.Core;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;
using ZENRETIA2.Shared.gRPCService.V3;

namespace ApiServer;

public static class ArchetypeArea
{
    public static DeckArchetypeV2 ConvertToV2(this DeckArchetype a) => new() { Id = a.Id, Name = a.Name ?? "", GamePlayTypeId = a.GamePlayTypeId, IsSpecial = a.IsSpecial, IsNoArchetype = a.IsNoArchetype };

    public static void MapArchetype(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Archetype");
        List<DeckArchetype> OfGameplay(string slug) => store.Where<DeckArchetype>(a => store.IsGameplay(a.GamePlayTypeId, slug));
        api.MapPost("AddDeckArchetype", (DeckArchetype archetype) => store.Add(archetype));
        api.MapPost("EditDeckArchetype", (DeckArchetype archetype) => store.Edit(archetype));
        api.MapPost("DeleteDeckArchetype", (DeckArchetype archetype) => store.Delete(archetype));
        api.MapGet("GetAllArchetype/{isInclude:bool}", (bool isInclude) => store.Of<DeckArchetype>());
        api.MapGet("GetAllArchetypeNotSpecial/{isInclude:bool}", (bool isInclude) => store.Where<DeckArchetype>(a => !a.IsSpecial));
        api.MapGet("GetAllArchetypeByGameplayId/{id:int}", (int id) => store.Where<DeckArchetype>(a => a.GamePlayTypeId == id && !a.IsNoArchetype));
        api.MapGet("GetAllArchetypeNoByGameplayId/{id:int}", (int id) => store.Where<DeckArchetype>(a => a.GamePlayTypeId == id));
        api.MapGet("GetNoArchetypeByGameplaySlug/{slug}", (string slug) => OfGameplay(slug).FirstOrDefault(a => a.IsNoArchetype) is { } archetype ? Results.Ok(archetype) : Results.NotFound());
        api.MapGet("GetArchetypeByName/{name}", (string name) => store.Single<DeckArchetype>(a => a.Name.Replace("-", "").ToLower() == name));
        api.MapGet("GetArchetypeByGameplayIdAndName/{id:int}/{name}", (int id, string name) => store.Single<DeckArchetype>(a => a.GamePlayTypeId == id && a.Name == name));
        api.MapGet("GetArchetypeByGameplayAndName/{gameplay}/{name}", (string gameplay, string name) => OfGameplay(gameplay).FirstOrDefault(a => a.Name == name) is { } archetype ? Results.Ok(archetype) : Results.NotFound());
        api.MapGet("GetBreakDownPageByArchetypeId/{id:int}", (int id) => store.Find<DeckArchetype>(a => a.Id == id) is { } archetype ? Results.Ok(new BreakDownPageModel { Archetype = archetype, Decks = store.Where<Deck>(d => d.Archetype == archetype.Name && d.GameplayTypeId == archetype.GamePlayTypeId) }) : Results.NotFound());
        app.MapGet("storage/Cdn/TopDeck/{slug}.json", (string slug) => OfGameplay(slug));
        app.MapGrpcService<ArchetypeGrpc>();
        app.MapGrpcService<ArchetypeV3Grpc>();
    }

    public static void MapBox(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Box");
        Box Full(Box box) => box.Copy().With(b => (b.GameplayType, b.BoxType) = (store.Find<GameplayType>(g => g.Id == b.GameplayTypeId), store.Find<BoxType>(t => t.Id == b.BoxTypeId)));
        List<DeckPackBoxModel> Packs(IEnumerable<Deck> decks)
        {
            var cards = decks.SelectMany(d => d.AllCards()).Select(c => store.Find<Card>(s => s.Id == c.Id)).Where(c => c != null).DistinctBy(c => c.Id).ToList();
            return cards.GroupBy(c => c.BoxId).Select(g => store.Find<Box>(b => b.Id == g.Key) is { } box ? new DeckPackBoxModel { Box = box, Cards = g.ToList() } : null).Where(p => p != null).ToList();
        }
        api.MapPost("AddBoxType", (BoxType type) => store.Add(type));
        api.MapPost("EditBoxType", (BoxType type) => store.Edit(type));
        api.MapPost("DeleteBoxType", (BoxType type) => store.Delete(type));
        api.MapGet("GetAllBoxType", () => store.Of<BoxType>());
        api.MapGet("GetSingleBoxTypeByName/{name}", (string name) => store.Single<BoxType>(t => t.Name == name));
        api.MapPost("AddBox", (ManageBoxModel model) => store.Add(model.Box));
        api.MapPost("EditBox", (ManageBoxModel model) => store.Edit(model.Box));
        api.MapPost("DeleteBox", (Box box) => store.Delete(box));
        api.MapGet("GetAllBox", () => store.Of<Box>());
        api.MapGet("GetAllBoxIncludeGameplayAndBoxType", () => store.Of<Box>().Select(Full).ToList());
        api.MapGet("GetBoxListByGameplayIdForBoxPage/{gameplayId:int}", (int gameplayId) => store.Where<Box>(b => b.GameplayTypeId == gameplayId));
        api.MapGet("GetBoxListByGameplayIdAndBoxTypeId/{gameplayId:int}/{typeId:int}", (int gameplayId, int typeId) => store.Where<Box>(b => b.GameplayTypeId == gameplayId && b.BoxTypeId == typeId));
        api.MapGet("GetBoxListByGameplayIdAnd2BoxTypeId/{gameplayId:int}/{type1Id:int}/{type2Id:int}", (int gameplayId, int type1Id, int type2Id) => store.Where<Box>(b => b.GameplayTypeId == gameplayId && (b.BoxTypeId == type1Id || b.BoxTypeId == type2Id)));
        api.MapGet("GetSearchBox/{name}", (string name) => store.Where<Box>(b => b.Name.Contains(name, StringComparison.OrdinalIgnoreCase)));
        api.MapGet("GetBoxDetailsPageModelByBoxName/{name}", (string name) => store.Find<Box>(b => b.Name == name) is { } box ? Results.Ok(new BoxDetailsPageModel { Box = Full(box), Cards = store.Where<Card>(c => c.BoxId == box.Id) }) : Results.NotFound());
        api.MapGet("GetPackBoxModelByDeckId/{deckId:int}", (int deckId) => Packs(store.Where<Deck>(d => d.Id == deckId)));
        api.MapGet("GetPackBoxModelByArchetypeGameplay/{archetype}/{gameplay}", (string archetype, string gameplay) => Packs(store.Where<Deck>(d => d.Archetype == archetype && store.IsGameplay(d.GameplayTypeId, gameplay))));
    }
}

public class ArchetypeGrpc(Store store) : DeckArchetypeService.DeckArchetypeServiceBase
{
    public override Task<ArchetypeReply> GetArchetypeByGameplayIdAndName(RequestArchetype request, ServerCallContext context)
    {
        var archetype = store.Find<DeckArchetype>(a => a.GamePlayTypeId == request.GamePlayTypeId && a.Name == request.Name) ?? throw new RpcException(new Status(StatusCode.NotFound, request.Name));
        return Task.FromResult(new ArchetypeReply { Archetype = archetype.ConvertToV2() });
    }
}

public class ArchetypeV3Grpc(Store store) : DeckArchetypeServiceV3.DeckArchetypeServiceV3Base
{
    public override Task<ArchetypeReplyV3> GetArchetypeByGameplayAndName(RequestArchetypeV3 request, ServerCallContext context)
    {
        var archetype = store.Find<DeckArchetype>(a => store.IsGameplay(a.GamePlayTypeId, request.Gameplay) && a.Name == request.Name) ?? throw new RpcException(new Status(StatusCode.NotFound, request.Name));
        return Task.FromResult(new ArchetypeReplyV3 { Archetype = new DeckArchetypeV3 { Id = archetype.Id, Name = archetype.Name, GamePlayTypeId = archetype.GamePlayTypeId, IsSpecial = archetype.IsSpecial, IsNoArchetype = archetype.IsNoArchetype } });
    }
}
