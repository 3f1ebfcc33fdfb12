// Stand-in server, deck area: api/Deck routes (with YDK/EDO files), a deck's cards (api/Card and
// the CardServiceV4 rpc), api/TopDeck, and api/PDF, a plain stand-in for the site's PDF renderer.
using System.Text;
using System.Text.Json;
using Grpc.Core;
using InterfaceService.Services;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService.V4;

namespace ApiServer;

public static class DeckArea
{
    public static IEnumerable<Card> AllCards(this Deck deck) => (deck.Cards ?? []).Concat(deck.ExtraCards ?? []).Concat(deck.SideCards ?? []);

    private static IEnumerable<string> Ids(List<Card> cards) => (cards ?? []).Select(c => c.Id.ToString());

    private static IEnumerable<string> Names(List<Card> cards) => (cards ?? []).Select(c => c.Name);

    public static void MapDeck(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Deck");
        // A deck must belong to a stored gameplay, as the database's foreign key would ask.
        IResult Add(Deck deck) => store.Find<GameplayType>(g => g.Id == deck.GameplayTypeId) is null ? Results.BadRequest("Unknown gameplay.") : Results.Ok(store.Add(deck).Id);
        List<Deck> Decks(string gameplay, Func<Deck, bool> match) => store.Where<Deck>(d => store.IsGameplay(d.GameplayTypeId, gameplay) && match(d));
        IResult Deck(int id, Func<Deck, IResult> answer) => store.Find<Deck>(d => d.Id == id) is { } deck ? answer(deck) : Results.NotFound();
        IResult Ydk(int id, string header) => Deck(id, deck => Results.File(Encoding.UTF8.GetBytes(string.Join("\n", [header, "#main", .. Ids(deck.Cards), "#extra", .. Ids(deck.ExtraCards), "!side", .. Ids(deck.SideCards), ""])), "text/plain", $"{deck.Name}.ydk"));

        api.MapPost("AddDeck", (Deck deck) => Add(deck));
        api.MapPost("AddDeckBuilder", (Deck deck) => Add(deck));
        api.MapPost("AddDeckTournamentTool", (TournamentDeck tournamentDeck) => Add(tournamentDeck.Deck.With(d => d.TournamentId = tournamentDeck.TournamentId)));
        api.MapPost("EditDeckTournamentTool", (TournamentDeck tournamentDeck) => store.Edit(tournamentDeck.Deck.With(d => d.TournamentId = tournamentDeck.TournamentId)));
        api.MapPost("EditDeck", (Deck deck) => store.Edit(deck));
        api.MapPost("DeleteDeck", (Deck deck) => store.Delete(deck));
        api.MapGet("GetAllDeck/{isInclude:bool}", (bool isInclude) => store.Of<Deck>());
        api.MapGet("GetDeckById/{id:int}", (int id) => store.Single<Deck>(d => d.Id == id));
        api.MapGet("GetDeckByUserIdV2/{userId}", (string userId) => store.Where<Deck>(d => d.CustomUserId == userId));
        api.MapGet("GetDeckUserProfile/{userId:guid}", (Guid userId) => store.Where<Deck>(d => d.CustomUserId == userId.ToString()));
        api.MapGet("GetExampleBreakDownDeck/{archetype}/{gameplay}", (string archetype, string gameplay) => Decks(gameplay, d => d.Archetype == archetype.RevertFixName()).FirstOrDefault() is { } deck ? Results.Ok(deck) : Results.NotFound());
        api.MapGet("GetReUseTournamentDeckByUserIdAndGameplay/{userId}/{gameplay}", (string userId, string gameplay) => new AccountDeckModel { Decks = Decks(gameplay, d => d.CustomUserId == userId && d.TournamentId > 0) });
        api.MapGet("GetDeckByCardName/{card}/{gameplay}", (string card, string gameplay) => Decks(gameplay, d => d.AllCards().Any(c => c.Name == card.RevertFixName())));
        api.MapGet("GetDeckBySkill/{skill}/{gameplay}", (string skill, string gameplay) => Decks(gameplay, d => d.Skill == skill.RevertFixName()));
        api.MapGet("GetDeckByCharacter/{character}/{gameplay}", (string character, string gameplay) => Decks(gameplay, d => d.Character == character.RevertFixName()));
        api.MapGet("GetDeckByArchetype/{archetype}/{gameplay}", (string archetype, string gameplay) => Decks(gameplay, d => d.Archetype == archetype.RevertFixName()));
        api.MapGet("GetDeckByGuide/{guideId:int}/{gameplay}", (int guideId, string gameplay) => Decks(gameplay, d => d.GuideId == guideId));
        api.MapGet("GetStatisticDeckByTournament/{id:int}", (int id) => store.Where<Deck>(d => d.TournamentId == id));
        api.MapGet("GetDeckByTournamentId/{id:int}", (int id) => store.Where<Deck>(d => d.TournamentId == id));
        api.MapGet("GetTopDeckStatisticResultByTournamentIdV2/{id:int}", (int id) => store.Where<Deck>(d => d.TournamentId == id).GroupBy(d => d.Archetype).Select(g => new DeckTournamentsStatistics { Archetype = g.Key, Count = g.Count() }).ToList());
        api.MapGet("DownloadYDKDeck/{id:int}", (int id) => Ydk(id, "#created by the site"));
        api.MapGet("DownloadEDODeck/{id:int}", (int id) => Ydk(id, "#created for EDO"));

        app.MapGet("api/Card/GetListCardByDeckId/{id:int}", (int id) => Deck(id, deck => Results.Ok(deck.AllCards())));
        app.MapGrpcService<CardV4Grpc>();

        var top = app.MapGroup("api/TopDeck");
        top.MapGet("GetTopDeckDetailsPageByArchetypeId/{id:int}", (int id) => store.Find<DeckArchetype>(a => a.Id == id)?.Name is { } name ? store.Where<Deck>(d => d.TournamentId > 0 && d.Archetype == name) : []);
        top.MapGet("GetTopDeckDetailsPageByGameplayAndArchetype/{archetype}/{gameplay}", (string archetype, string gameplay) => Decks(gameplay, d => d.TournamentId > 0 && d.Archetype == archetype));
        top.MapGet("GetTopDeckNew/{gameplay}", (string gameplay) => Decks(gameplay, d => d.TournamentId > 0).OrderByDescending(d => d.Id).ToList());

        app.MapGet("api/PDF/GetPDFByDeckId/{id:int}", (int id) => Deck(id, deck => Results.File(Pdf([[deck.Name, .. Names(deck.Cards), .. Names(deck.ExtraCards), .. Names(deck.SideCards)]]), "application/pdf")));
        app.MapGet("api/PDF/Get2SidePDFByDeckId/{id:int}", (int id) => Deck(id, deck => Results.File(Pdf([[deck.Name, .. Names(deck.Cards)], [deck.Name, .. Names(deck.ExtraCards), .. Names(deck.SideCards)]]), "application/pdf")));
    }

    /// <summary>
    /// A copy of a stored item, to fill in for one answer without changing the store.
    /// </summary>
    public static T Copy<T>(this T item) => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(item));

    public static T With<T>(this T item, Action<T> change)
    {
        change(item);
        return item;
    }

    /// <summary>
    /// A plain PDF: one page per list of lines, in Helvetica.
    /// </summary>
    private static byte[] Pdf(List<List<string>> pages)
    {
        List<string> objects = ["<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"];
        List<string> kids = [];
        foreach (var lines in pages)
        {
            var text = string.Join("\n", lines.Select((line, i) => $"BT /F1 12 Tf 50 {800 - 16 * i} Td ({line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET"));
            objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(text)} >>\nstream\n{text}\nendstream");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
            kids.Add($"{objects.Count} 0 R");
        }
        objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

public class CardV4Grpc(Store store) : CardServiceV4.CardServiceV4Base
{
    public override Task<CardReplyV4> GetListCardByDeckId(RequestCardDeckV4 request, ServerCallContext context)
    {
        var deck = store.Find<Deck>(d => d.Id == request.DeckId) ?? throw new RpcException(new Status(StatusCode.NotFound, $"deck {request.DeckId}"));
        return Task.FromResult(new CardReplyV4 { Cards = { deck.AllCards().Select(c => new CardV4 { Id = c.Id, Name = c.Name ?? "", Desc = c.Desc ?? "", Views = c.Views, Archetype = c.Archetype ?? "", BoxId = c.BoxId, EnglishDesc = c.EnglishDesc ?? "", BanList = c.BanList ?? "", DuelLinksBanList = c.DuelLinksBanList ?? "", MasterDuelBanList = c.MasterDuelBanList ?? "" }) } });
    }

    public override Task<StatisticsCardReplyV4> GetStatisticsCardByArchetypeGameplay(RequestStatisticV4 request, ServerCallContext context)
    {
        return Task.FromResult(new StatisticsCardReplyV4 { Cards = { store.CardStatistics(request.Archetype, request.Slug).Select(s => new StatisticsCardV4 { Name = s.Name, Count = s.Count, Archetype = s.Archetype ?? "" }) } });
    }
}
