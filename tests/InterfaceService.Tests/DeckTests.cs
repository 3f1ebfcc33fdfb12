/*
 * Tests the deck service and the PDF, card and top-deck services that read decks. Decks seeds
 * three decks with ids 1 to 3 so each test starts from the same data. Deck 1 has main, extra and
 * side cards with fixed ids. Deck 2 comes from the deck builder, and deck 3 from the tournament
 * tool under tournament 7, with the same user as deck 1. Lookups are checked once normally and
 * again after site.Prerender(). Failures are checked with unknown ids and by disposing
 * site.Factory.
 */
using System.Text;
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class DeckTests
{
    /// <summary>
    /// Kept as a GUID string so it can be used as a user id and parsed for GetDeckUserProfile.
    /// </summary>
    private static readonly string User = "0f8fad5b-d9cb-469f-a165-70867728950e";

    private static async Task<IDeckService> Decks(Site site)
    {
        var decks = site.Get<IDeckService>();
        // Each add method returns the new deck's id, giving 1, 2 and 3 in turn.
        Assert.Equal(1, await decks.AddDeck(new Deck
        {
            Name = "Magician Deck", GameplayTypeId = 1, Archetype = "Magician", CustomUserId = User, Skill = "Destiny Draw", Character = "Yugi", GuideId = 4,
            Cards = [new() { Id = 46986414, Name = "Dark Magician", Archetype = "Magician", BoxId = 2 }, new() { Id = 38033121, Name = "Dark Magician Girl" }],
            ExtraCards = [new() { Id = 50237654, Name = "Dark Paladin" }],
            SideCards = [new() { Id = 40640057, Name = "Kuriboh" }]
        }));
        Assert.Equal(2, await decks.AddDeckBuilder(new Deck { Name = "Dragon Deck", GameplayTypeId = 1, Archetype = "Blue-Eyes", CustomUserId = "kaiba", Cards = [new() { Id = 89631139, Name = "Blue-Eyes White Dragon" }] }));
        Assert.Equal(3, await decks.AddDeckTournamentTool(new TournamentDeck { TournamentId = 7, Deck = new Deck { Name = "Cup Magician", GameplayTypeId = 1, Archetype = "Magician", CustomUserId = User } }));
        return decks;
    }

    private static IEnumerable<int> Ids(IEnumerable<Deck> decks) => decks.Select(d => d.Id);

    [Fact]
    public async Task DeckStorageAndSearch()
    {
        using var site = await Site.SpeedDuel();
        var decks = await Decks(site);
        Assert.Equal([1, 2, 3], Ids(await decks.GetAllDeck(true)));
        Assert.Equal("Magician Deck", (await decks.GetDeckById(1)).Name);
        Assert.Equal([1, 3], Ids(await decks.GetDeckByUserIdV2(User)));
        // Both user lookups return decks 1 and 3, the two decks saved under User.
        Assert.Equal([1, 3], Ids(await decks.GetDeckUserProfile(Guid.Parse(User))));
        Assert.Equal(1, (await decks.GetExampleBreakDownDeck("Magician", "speed-duel")).Id);
        // Only deck 3, the tournament deck, is offered for reuse.
        Assert.Equal([3], Ids((await decks.GetReUseTournamentDeckByUserIdAndGameplay(User, "speed-duel")).Decks));
        Assert.Equal([1], Ids(await decks.GetDeckByCardName("Dark Magician Girl", "speed-duel")));
        Assert.Equal([1], Ids(await decks.GetDeckBySkill("Destiny Draw", "speed-duel")));
        Assert.Equal([1], Ids(await decks.GetDeckByCharacter("Yugi", "speed-duel")));
        // The archetype search finds both Magician decks. The same archetype under rush-duel finds
        // none.
        Assert.Equal([1, 3], Ids(await decks.GetDeckByArchetype("Magician", "speed-duel")));
        Assert.Empty(await decks.GetDeckByArchetype("Magician", "rush-duel"));
        Assert.Equal([1], Ids(await decks.GetDeckByGuide(4, "speed-duel")));
        Assert.Equal([3], Ids(await decks.GetDeckByTournamentId(7)));
        Assert.Equal([3], Ids(await decks.GetStatisticDeckByTournament(7)));
        // The statistics for tournament 7 count one Magician deck.
        Assert.Equal(("Magician", 1), (await decks.GetTopDeckStatisticResultByTournamentId(7)).Select(s => (s.Archetype, s.Count)).Single());

        var dragons = await decks.GetDeckById(2);
        dragons.Name = "Dragons";
        await decks.EditDeck(dragons);
        Assert.Equal("Dragons", (await decks.GetDeckById(2)).Name);
        // The tournament edit moves deck 3 from tournament 7 to tournament 8.
        await decks.EditDeckTournamentTool(new TournamentDeck { TournamentId = 8, Deck = await decks.GetDeckById(3) });
        Assert.Equal([3], Ids(await decks.GetDeckByTournamentId(8)));
        await decks.DeleteDeck(dragons);
        Assert.Equal([1, 3], Ids(await decks.GetAllDeck(false)));

        // An unknown id gives null, and an add with an unknown gameplay returns id 0. Edit and
        // delete of an unknown deck throw a plain Exception.
        Assert.Null(await decks.GetDeckById(99));
        Assert.Equal(0, await decks.AddDeck(new Deck { Name = "No format", GameplayTypeId = 9 }));
        await Assert.ThrowsAsync<Exception>(() => decks.EditDeckTournamentTool(new TournamentDeck { Deck = new Deck { Id = 99 } }));
        await Assert.ThrowsAsync<Exception>(() => decks.EditDeck(new Deck { Id = 99 }));
        await Assert.ThrowsAsync<Exception>(() => decks.DeleteDeck(new Deck { Id = 99 }));

        // After Prerender each lookup must give the same decks. The statistics are read for
        // tournament 8, where deck 3 now sits.
        site.Prerender();
        Assert.Equal([1], Ids(await decks.GetDeckByCardName("Dark Magician", "speed-duel")));
        Assert.Equal([1], Ids(await decks.GetDeckBySkill("Destiny Draw", "speed-duel")));
        Assert.Equal([1], Ids(await decks.GetDeckByCharacter("Yugi", "speed-duel")));
        Assert.Equal([1, 3], Ids(await decks.GetDeckByArchetype("Magician", "speed-duel")));
        Assert.Equal([1], Ids(await decks.GetDeckByGuide(4, "speed-duel")));
        Assert.Equal([3], Ids(await decks.GetStatisticDeckByTournament(8)));
        Assert.Single(await decks.GetTopDeckStatisticResultByTournamentId(8));

        site.Factory.Dispose();
        // With the factory disposed, the user lookup returns null, while AddDeck throws an
        // Exception whose InnerException carries the cause.
        Assert.Null(await decks.GetDeckByUserIdV2(User));
        var failure = await Assert.ThrowsAsync<Exception>(() => decks.AddDeck(new Deck { GameplayTypeId = 1 }));
        Assert.NotNull(failure.InnerException);
    }

    [Fact]
    public async Task LocalDecks()
    {
        using var site = new Site();
        var decks = site.Get<IDeckService>();
        // Decks are saved per gameplay and read back by id, highest first: 1, 3, 2 returns as 3,
        // 2, 1.
        await decks.SetLocalDeck("speed-duel", [new() { Id = 1 }, new() { Id = 3 }, new() { Id = 2 }]);
        Assert.Equal([3, 2, 1], Ids(await decks.GetLocalDeck("speed-duel")));
        Assert.Empty(await decks.GetLocalDeck("rush-duel"));
        // While prerendering, with the browser's page functions cleared, the local lookup is
        // expected to return empty instead of failing.
        site.Prerender();
        site.Browser.PageFunctions.Clear();
        Assert.Empty(await decks.GetLocalDeck("speed-duel"));
    }

    [Fact]
    public async Task DeckFilesAndPdfs()
    {
        using var site = await Site.SpeedDuel();
        var decks = await Decks(site);
        // Both formats write #main, #extra and !side sections, with one card id per line in deck
        // order.
        foreach (var file in new[] { await decks.DownloadYDKDeck(1), await decks.DownloadEDODeck(1) })
        {
            Assert.Contains("#main\n46986414\n38033121\n#extra\n50237654\n!side\n40640057\n", Encoding.UTF8.GetString(file));
        }

        var pdfs = site.Get<IPDFService>();
        // Latin1 maps each byte to one char, so the raw PDF can be searched for text strings,
        // which PDF writes in parentheses.
        var pdf = Encoding.Latin1.GetString(await pdfs.GetPDFByDeckId(1));
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("(Magician Deck)", pdf);
        Assert.Contains("(Dark Paladin)", pdf);
        var twoSided = Encoding.Latin1.GetString(await pdfs.GetPDF2SideByDeckId(1));
        Assert.StartsWith("%PDF", twoSided);
        // A page tree with /Count 2 means the two-sided PDF has two pages.
        Assert.Contains("/Count 2", twoSided);
        await Assert.ThrowsAsync<HttpRequestException>(() => pdfs.GetPDFByDeckId(99));
    }

    [Fact]
    public async Task CardsOfADeck()
    {
        using var site = await Site.SpeedDuel();
        await Decks(site);
        var cards = site.Get<ICardService>();
        // Cards come back as main, then extra, then side, with details such as archetype and box
        // id. An unknown deck gives null.
        var deckCards = await cards.GetListCardByDeckId(1);
        Assert.Equal(["Dark Magician", "Dark Magician Girl", "Dark Paladin", "Kuriboh"], deckCards.Select(c => c.Name));
        Assert.Equal(("Magician", 2), (deckCards[0].Archetype, deckCards[0].BoxId));
        Assert.Null(await cards.GetListCardByDeckId(99));
        site.Prerender();
        // After Prerender the same four ids come back in the same order.
        Assert.Equal([46986414, 38033121, 50237654, 40640057], (await cards.GetListCardByDeckId(1)).Select(c => c.Id));
        Assert.Null(await cards.GetListCardByDeckId(99));
    }

    [Fact]
    public async Task TopDecks()
    {
        using var site = await Site.SpeedDuel();
        var decks = await Decks(site);
        // A fourth deck, id 4, is added under tournament 9 with archetype Blue-Eyes.
        await decks.AddDeckTournamentTool(new TournamentDeck { TournamentId = 9, Deck = new Deck { Name = "Cup Dragons", GameplayTypeId = 1, Archetype = "Blue-Eyes" } });
        // Stored directly, this archetype gets id 1.
        site.Store.Add(new DeckArchetype { Name = "Magician" });
        var topDecks = site.Get<ITopDeckService>();
        // Deck 1 is also Magician but has no tournament, so only deck 3 matches.
        Assert.Equal([3], Ids(await topDecks.GetTopDeckDetailsPageByArchetypeId(1)));
        Assert.Equal([4], Ids(await topDecks.GetTopDeckDetailsPageByGameplayAndArchetype("Blue-Eyes", "speed-duel")));
        // Tournament decks of the gameplay come back newest first: 4, then 3.
        Assert.Equal([4, 3], Ids(await topDecks.GetTopDeckNew("speed-duel")));
    }
}
