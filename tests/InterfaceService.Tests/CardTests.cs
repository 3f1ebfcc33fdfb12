/*
 * Exercises the card, suggestion, ruling, banlist-history, tournament-banlist and general services
 * taken from a Site. Each test builds its own Site, so stored data and browser storage start
 * empty. Cards seeds two normal cards and one rush card. Ids follow insertion order, which the
 * lookups by id below rely on: the odd-named card is card 2 and the rush card is rush card 1. Some
 * tests call site.Prerender() to see results once the service asks the server again. Others call
 * site.Factory.Dispose() to see what each lookup is expected to return when no request can
 * succeed.
 */
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class CardTests
{
    /// <summary>
    /// The name holds a slash, a hash, a question mark and quotes, all of which have meaning in a
    /// URL. The name lookups and searches below use it to show that such names reach the server
    /// intact.
    /// </summary>
    private const string OddName = "A/B #1? \"Dr.\"";

    /// <summary>
    /// Seeds through the service's own add methods and hands back that same instance, so the tests
    /// read back exactly what these calls wrote. The rush card reuses the first card's name, which
    /// lets the name lookups show that the normal and rush sets are kept apart.
    /// </summary>
    private static async Task<ICardService> Cards(Site site)
    {
        var cards = site.Get<ICardService>();
        await cards.AddNewCard(new Card { Name = "Dark Magician", Desc = "The ultimate wizard.", EnglishDesc = "The ultimate wizard.", Archetype = "Magician", BoxId = 1, BanList = "Limited", DuelLinksBanList = "Limited-1" });
        await cards.AddNewCard(new Card { Name = OddName, Desc = "Odd name.", MasterDuelBanList = "Forbidden" });
        await cards.AddNewRushCard(new Card { Name = "Dark Magician", Desc = "Rush wizard." });
        return cards;
    }

    [Fact]
    public async Task CardLookupsAndAdmin()
    {
        using var site = new Site();
        var cards = await Cards(site);

        // The same name gives the normal description from the normal lookup and the rush
        // description from the rush lookup.
        Assert.Equal("The ultimate wizard.", (await cards.GetSingleCard("Dark Magician")).Desc);
        Assert.Equal("Rush wizard.", (await cards.GetSingleRushCard("Dark Magician")).Desc);
        Assert.Equal("Odd name.", (await cards.GetSingleCard(OddName)).Desc);
        // Normal card ids start at 1 in insertion order, so the odd-named card, added second, is
        // id 2.
        Assert.Equal(OddName, (await cards.GetSingleCardByCardId(2)).Name);
        Assert.Equal("Rush wizard.", (await cards.GetSingleRushCardByCardId(1)).Desc);
        // The search matches part of the name and ignores case: "magic" finds the "Magician" card
        // but not the odd-named one.
        Assert.Equal(["Dark Magician"], (await cards.GetSearchCard("magic")).Select(c => c.Name));
        Assert.Single(await cards.GetSearchRushCard("dark"));
        // The all-lowercase full name still finds the card, so the check also ignores case.
        Assert.Single(await cards.GetCheckCard("dark magician"));
        Assert.Single(await cards.GetArchetypeCard("Magician"));
        Assert.Single(await cards.GetCardByBoxId(1));
        // Ids [1, 2] find both normal cards, but only one rush card, because rush id 2 does not
        // exist.
        Assert.Equal(2, (await cards.GetCardByCardIdList([1, 2])).Count);
        Assert.Single(await cards.GetRushCardByCardIdList([1, 2]));
        Assert.Single(await cards.GetCardByCardNameList(["Dark Magician"]));
        // An unknown name in the list is skipped rather than failing the whole call.
        Assert.Single(await cards.GetRushCardByCardNameList(["Dark Magician", "Kuriboh"]));
        // Asking for five rush cards returns the single one stored, so the number is an upper
        // bound, not an exact count.
        Assert.Single(await cards.GetNumberOfRushCard(5));
        Assert.Equal("Odd name.", (await cards.GetCardDetailsPage(OddName)).Card.Desc);
        Assert.Equal("Rush wizard.", (await cards.GetRushCardDetailsPage("Dark Magician")).Card.Desc);
        // Each call adds one to the stored view count, so two calls starting from zero leave 2.
        await cards.UpdateRushCardViewCountByOne("Dark Magician");
        await cards.UpdateRushCardViewCountByOne("Dark Magician");
        Assert.Equal(2, (await cards.GetSingleRushCard("Dark Magician")).Views);
        // Each ban-list lookup returns only the cards whose matching ban field is set: BanList for
        // the named list, DuelLinksBanList and MasterDuelBanList for the other two.
        Assert.Equal(["Dark Magician"], (await cards.GetBanList("Limited")).Select(c => c.Name));
        Assert.Equal(["Dark Magician"], (await cards.GetBanListDuelLinks()).Select(c => c.Name));
        Assert.Equal([OddName], (await cards.GetBanListMasterDuel()).Select(c => c.Name));

        // Replacing "wizard" with "sorcerer", then "ultimate" with "supreme", turns "The ultimate
        // wizard." into "The supreme sorcerer.".
        await cards.ReplaceSingleWord(new ReplaceWordModel { OldWord = "wizard", NewWord = "sorcerer" });
        await cards.ReplaceWordUsingEnglish(new DoubleReplaceWordModel { EnglishWord = "ultimate", OldWord = "ultimate", NewWord = "supreme" });
        Assert.Equal("The supreme sorcerer.", (await cards.GetSingleCard("Dark Magician")).Desc);
        // An update fetches the stored card, changes one field and sends the whole object back.
        var odd = await cards.GetSingleCardByCardId(2);
        odd.Desc = "Edited.";
        await cards.UpdateCard(odd);
        var rush = await cards.GetSingleRushCardByCardId(1);
        rush.Desc = "Rush edited.";
        await cards.UpdateRushCard(rush);
        // GetManageCardModel lists the normal cards in id order, so both edits show there. The
        // rush edit shows only through the rush lookup.
        Assert.Equal(["The supreme sorcerer.", "Edited."], (await cards.GetManageCardModel()).Cards.Select(c => c.Desc));
        Assert.Equal("Rush edited.", (await cards.GetSingleRushCard("Dark Magician")).Desc);

        // Two tokens created one after the other must differ.
        Assert.NotEqual(await cards.CreateToken(), await cards.CreateToken());
        await cards.AddNewCardSuggestion(new CardSuggestion { Name = "Blue-Eyes" });
        // The suggestion is read straight from the store, which confirms the add call wrote it.
        Assert.Equal("Blue-Eyes", site.Store.Of<CardSuggestion>().Single().Name);
        // A name with no card makes the lookup throw HttpRequestException rather than return null.
        await Assert.ThrowsAsync<HttpRequestException>(() => cards.GetSingleCard("Nobody"));
    }

    [Fact]
    public async Task NumberOfCardCacheAndPrerender()
    {
        using var site = new Site();
        var cards = await Cards(site);
        // GetNumberOfCard(n) returns at most n cards: 1 gives one card, and 3 gives both stored
        // cards.
        Assert.Single(await cards.GetNumberOfCard(1));
        Assert.Equal(2, (await cards.GetNumberOfCard(3)).Count);
        // The third card is added after the count-3 list was already read, so the repeat count-3
        // request below still returns two.
        await cards.AddNewCard(new Card { Name = "Kuriboh" });
        // Within two hours each number's list comes from local storage.
        Assert.Equal(2, (await cards.GetNumberOfCard(3)).Count);
        // A count not requested before is fetched fresh, so count 4 sees all three cards.
        Assert.Equal(3, (await cards.GetNumberOfCard(4)).Count);

        site.Prerender();
        // After Prerender the count-3 lookup reaches the server and sees the third card that the
        // saved list had hidden.
        Assert.Equal(3, (await cards.GetNumberOfCard(3)).Count);
        Assert.DoesNotContain("GetNumberOfCard-5", site.Browser.LocalStorage.Keys);
    }

    [Fact]
    public async Task FailuresAndFixedOptions()
    {
        using var site = new Site();
        var cards = site.Get<ICardService>();
        // GetDuelLinksBanList returns a fixed list without any request. Each Value equals its
        // Name, except the first option: its name is "Un-Limited" and its value is empty.
        Assert.Equal(["Un-Limited", "Banned", "Limited-1", "Limited-2", "Limited-3"], cards.GetDuelLinksBanList().Select(o => o.Name));
        Assert.Equal(["", "Banned", "Limited-1", "Limited-2", "Limited-3"], cards.GetDuelLinksBanList().Select(o => o.Value));
        // A null id list gives an empty result rather than an error.
        Assert.Empty(await cards.GetCardByCardIdList(null));

        // With the factory disposed, these lookups are expected to return empty lists instead of
        // throwing, and GetManageCardModel still returns a model.
        site.Factory.Dispose();
        Assert.Empty(await cards.GetCardByBoxId(1));
        Assert.Empty(await cards.GetNumberOfCard(1));
        Assert.Empty(await cards.GetNumberOfRushCard(1));
        Assert.Empty(await cards.GetCardByCardIdList([1]));
        Assert.Empty(await cards.GetRushCardByCardNameList(["Dark Magician"]));
        Assert.NotNull(await cards.GetManageCardModel());
    }

    [Fact]
    public async Task CardSuggestions()
    {
        using var site = new Site();
        await Cards(site);
        var suggestions = site.Get<ICardSuggestionService>();
        // Suggestion search ignores case, and the characters "#1?" are matched as plain search
        // text against the odd name.
        Assert.Equal(["Dark Magician"], (await suggestions.SearchCardSuggestion("magician")).Select(s => s.Name));
        Assert.Equal([OddName], (await suggestions.SearchCardSuggestion("#1?")).Select(s => s.Name));
        // Rush suggestions come from the rush set, which holds one card, with id 1.
        Assert.Equal([1], (await suggestions.SearchRushCardSuggestion("dark")).Select(s => s.Id));
    }

    [Fact]
    public async Task Rulings()
    {
        using var site = new Site();
        // Rulings go straight into the store, and their ids follow that order: 1, then 2.
        site.Store.Add(new QARulling { CardId = 1, CardName = "Dark Magician", Content = "It can attack." });
        site.Store.Add(new QARulling { CardId = 2, CardName = "Kuriboh", Content = "It can be discarded." });
        var rulings = site.Get<IRullingService>();
        // GetRullings is looked up once by card name and once by card id.
        Assert.Equal([1], (await rulings.GetRullings("Dark Magician")).Select(r => r.Id));
        Assert.Equal([2], (await rulings.GetRullings(2)).Select(r => r.Id));
        // The ruling word replace rewrites "can" to "may", so "It can be discarded." becomes "It
        // may be discarded.".
        await rulings.ReplaceSingleWord(new ReplaceWordModel { OldWord = "can", NewWord = "may" });
        Assert.Equal("It may be discarded.", (await rulings.GetSingleRullings(2)).Content);
        // An unknown ruling id makes the lookup throw HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => rulings.GetSingleRullings(9));
    }

    [Fact]
    public async Task BanlistHistory()
    {
        using var site = new Site();
        var history = site.Get<IBanlistHistoryService>();
        // The tcg banlist becomes id 1 and the ocg one id 2. Each history entry is then tied to
        // one of them through ChangeLogId.
        await history.CreateBanlist(new BanlistHistoryRequest { Gameplay = "tcg", Name = "April" });
        await history.CreateBanlist(new BanlistHistoryRequest { Gameplay = "ocg", Name = "May" });
        await history.AddBanlistHistory([new() { ChangeLogId = 1, CardName = "Pot of Greed", Status = "Forbidden" }, new() { ChangeLogId = 2, CardName = "Raigeki", Status = "Limited" }]);
        // The edit changes entry 2's status from Limited to Unlimited.
        await history.EditBanlistHistory([new() { Id = 2, ChangeLogId = 2, CardName = "Raigeki", Status = "Unlimited" }]);

        Assert.Equal(2, (await history.GetAllBanlist()).Count);
        // Filtering by gameplay alone returns the tcg entries.
        Assert.Equal(["Pot of Greed"], (await history.GetBanlist(new BanlistHistoryRequest { Gameplay = "tcg" })).Select(e => e.CardName));
        // Id 2 with gameplay tcg finds nothing, because banlist 2 is ocg, so both fields act as
        // filters.
        Assert.Empty(await history.GetBanlistNocache(new BanlistHistoryRequest { Id = 2, Gameplay = "tcg" }));
        Assert.Equal(["Unlimited"], (await history.GetShortBanlist(new BanlistHistoryRequest { Id = 2, Gameplay = "ocg" })).Select(e => e.Status));
        Assert.Equal(["Raigeki"], (await history.GetBanlistById(2)).Select(e => e.CardName));
        Assert.Equal(["Forbidden"], (await history.GetShortBanlistById(1)).Select(e => e.Status));
        Assert.Equal(["Pot of Greed"], (await history.GetBanlistRecord(1)).BanlistHistories.Select(e => e.CardName));
        // The ocg logs hold one banlist, id 2, named "May".
        var log = Assert.Single(await history.GetBanlistLogs("ocg"));
        Assert.Equal((2, "May"), (log.Id, log.Name));
        // An unknown record id gives a record whose BanlistHistories is null instead of an error.
        Assert.Null((await history.GetBanlistRecord(9)).BanlistHistories);
        // After Prerender the short list and the logs come back the same as before.
        site.Prerender();
        Assert.Equal(["Forbidden"], (await history.GetShortBanlistById(1)).Select(e => e.Status));
        Assert.Single(await history.GetBanlistLogs("ocg"));

        // Deleting history entry 1 leaves banlist 1 empty. Deleting banlist 2 then removes it from
        // the ocg logs.
        await history.DeleteBanlistHistory(new BanlistHistoryRequest { Id = 1 });
        Assert.Empty(await history.GetBanlistById(1));
        await history.DeleteBanlist(new BanlistHistoryRequest { Id = 2 });
        Assert.Empty(await history.GetBanlistLogs("ocg"));


        // With the factory disposed, these lookups are expected to return null rather than empty
        // lists. GetBanlistRecord still returns an object.
        site.Factory.Dispose();
        Assert.Null(await history.GetAllBanlist());
        Assert.Null(await history.GetBanlist(new BanlistHistoryRequest { Gameplay = "tcg" }));
        Assert.Null(await history.GetShortBanlistById(1));
        Assert.Null(await history.GetBanlistLogs("tcg"));
        Assert.NotNull(await history.GetBanlistRecord(1));
    }

    [Fact]
    public async Task TournamentBanlists()
    {
        using var site = new Site();
        var banlists = site.Get<ITournamentBanlistService>();
        // The saved cards are stored under tournament 5. Any other tournament id gives an empty
        // list.
        await banlists.SaveBanlist(new TournamentBanlist { TournamentId = 5, Cards = [new Card { Name = "Raigeki", BanList = "Forbidden" }] });
        Assert.Equal(["Raigeki"], (await banlists.GetBanlistByTournamentId(5)).Select(c => c.Name));
        Assert.Empty(await banlists.GetBanlistByTournamentId(6));
        // A banlist with neither a tournament id nor any cards makes the save throw
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => banlists.SaveBanlist(new TournamentBanlist { Cards = [] }));
        site.Prerender();
        Assert.Single(await banlists.GetBanlistByTournamentId(5));

        // The current options are a fixed list of five. Each Value equals its Name, and the ids
        // run from 0 to 4 in order.
        var options = banlists.GetCurrentBanlistOption();
        Assert.Equal(["Forbidden", "Limited", "Semi-Limited", "Unlimited", "Unprinted"], options.Select(o => o.Name));
        Assert.Equal(options.Select(o => o.Name), options.Select(o => o.Value));
        Assert.Equal([0, 1, 2, 3, 4], options.Select(o => o.Id));
    }

    [Fact]
    public async Task ReportsAndContact()
    {
        using var site = new Site();
        var general = site.Get<IGeneralService>();
        // Each report is stored as the bare card id, with normal and rush reports under separate
        // keys.
        await general.SendCardReport(1);
        await general.SendRushCardReport(2);
        await general.SendMessageInContactPage(new ContactForm { Email = "ann@site.example", Subject = "Hello", Message = "Nice site" });
        // The error report is stored as a ContactForm of its own. Its subject is "Error!!!!", its
        // message is the given text, and its email and name fields are fixed, so it appears second
        // after the contact message.
        await general.SendErrorMessageMessage("Boom");
        Assert.Equal([1], site.Store.Of<int>("CardReport"));
        Assert.Equal([2], site.Store.Of<int>("RushCardReport"));
        var messages = site.Store.Of<ContactForm>();
        Assert.Equal(["Hello", "Error!!!!"], messages.Select(m => m.Subject));
        Assert.Equal(("prodreport@mailinator.com", "PROD", "Error", "Boom"), (messages[1].Email, messages[1].FirstName, messages[1].LastName, messages[1].Message));
    }
}
