/*
 * Drives the tournament, statistics and user services on a site that starts with gameplay Id 1,
 * slug speed-duel. The tests expect Ids handed out from 1 in insertion order, so literal Ids
 * passed later, such as competitor 3 or duelist 4, name rows created earlier in the same test. The
 * long tournament test is one sequence: each step reads the state left by the steps before it.
 */
using InterfaceService.Services;
using ZENRETIA2.Shared;

namespace InterfaceService.Tests;

public class TournamentTests
{
    /// <summary>
    /// Seeds Weekly (type 1, owner judge) and Monthly (type 2). Cup 1 is active and Cup 2 inactive,
    /// both under type 1 and gameplay 1. Rush Cup is active under type 2 and gameplay 2, which the
    /// site never adds.
    /// </summary>
    private static async Task<ITournamentService> Tournaments(Site site)
    {
        var tournaments = site.Get<ITournamentService>();
        await tournaments.AddTournamentsType(new TournamentsType { Name = "Weekly", CustomUserId = "judge", GameplayTypeId = 1 });
        await tournaments.AddTournamentsType(new TournamentsType { Name = "Monthly", CustomUserId = "other", GameplayTypeId = 1 });
        await tournaments.AddTournaments(new Tournaments { Name = "Cup 1", TournamentsTypeId = 1, CustomUserId = "judge", GameplayTypeId = 1, IsActive = true });
        await tournaments.AddTournaments(new Tournaments { Name = "Cup 2", TournamentsTypeId = 1, CustomUserId = "judge", GameplayTypeId = 1 });
        await tournaments.AddTournaments(new Tournaments { Name = "Rush Cup", TournamentsTypeId = 2, GameplayTypeId = 2, IsActive = true });
        return tournaments;
    }

    private static async Task<List<int>> Ranks(ITournamentService tournaments) => (await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors.Select(c => c.Rank).ToList();

    [Fact]
    public async Task TournamentsRegistrationBracketAndVotes()
    {
        using var site = await Site.SpeedDuel();
        var tournaments = await Tournaments(site);
        Assert.Equal(2, (await tournaments.GetAllTournamentsType()).Count);
        Assert.Equal("Monthly", (await tournaments.GetTournamentTypeById(2)).Name);
        Assert.Equal([1], (await tournaments.GetTournamentsTypeByUserId("judge")).Select(t => t.Id));
        Assert.Equal(3, (await tournaments.GetAllTournaments()).Count);
        // Latest tournaments come newest first, here by Id descending.
        Assert.Equal([3, 2, 1], (await tournaments.GetLatestTournament()).Select(t => t.Id));
        Assert.Equal("Cup 2", (await tournaments.GetTournamentById(2)).Name);
        Assert.Equal([1, 2], (await tournaments.GetTournamentsByUserId("judge")).Select(t => t.Id));
        // Resolving the slug to gameplay 1 and keeping only active rows drops Cup 2 (inactive) and
        // Rush Cup (gameplay 2).
        Assert.Equal([1], (await tournaments.GetActiveTournamentByGameplay("speed-duel")).Select(t => t.Id));
        // Edits and deletes take entities that carry only the fields they need; afterwards reading
        // the deleted tournament fails with an HttpRequestException.
        await tournaments.EditTournamentsType(new TournamentsType { Id = 2, Name = "Rush Monthly", GameplayTypeId = 2 });
        await tournaments.DeleteTournamentsType(new TournamentsType { Id = 2 });
        await tournaments.EditTournaments(new Tournaments { Id = 2, Name = "Cup 2B", TournamentsTypeId = 1, GameplayTypeId = 1 });
        await tournaments.DeleteTournaments(new Tournaments { Id = 3 });
        Assert.Equal(["Weekly"], (await tournaments.GetAllTournamentsType()).Select(t => t.Name));
        Assert.Equal(["Cup 1", "Cup 2B"], (await tournaments.GetAllTournaments()).Select(t => t.Name));
        await Assert.ThrowsAsync<HttpRequestException>(() => tournaments.GetTournamentById(3));

        // The single entry becomes competitor 1 with duelist 1; the team becomes competitor 2 with
        // one duelist per user id, so duelists 2 and 3.
        await tournaments.RegisterTournament(new RegisterTournamentModel { TournamentId = 1, CustomUserId = "yugi", Name = "Yugi" });
        await tournaments.RegisterTournament(new RegisterTeamTournamentModel { TournamentId = 1, TeamName = "Kaiba Corp", CustomUserIds = ["kaiba", "mokuba"] });
        // A repeat registration by the same user, or a team entry for a tournament that does not
        // exist, is rejected with an HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => tournaments.RegisterTournament(new RegisterTournamentModel { TournamentId = 1, CustomUserId = "yugi", Name = "Yugi" }));
        await Assert.ThrowsAsync<HttpRequestException>(() => tournaments.RegisterTournament(new RegisterTeamTournamentModel { TournamentId = 9, TeamName = "Lost", CustomUserIds = ["joey"] }));
        // The hand-added competitor takes Id 3 and its duelist Id 4, the Ids the edits below use.
        await tournaments.AddCompetitor(new Competitor { TournamentId = 1, Name = "Joey" });
        await tournaments.AddDuelist(new Duelist { TournamentId = 1, CompetitorId = 3, CustomUserId = "joey", Name = "Joey" });
        await tournaments.EditCompetitor(new Competitor { Id = 3, TournamentId = 1, Name = "Joey W." });
        await tournaments.EditDuelist(new Duelist { Id = 4, TournamentId = 1, CompetitorId = 3, CustomUserId = "joey", Name = "Joey W." });

        var details = await tournaments.GetTournamentDetailsByTournamentRequest(new TournamentRequest { TournamentId = 1 });
        // The counts are three competitors and four duelists: the registrations give two
        // competitors and three duelists, and the hand-added rows one of each.
        Assert.Equal(("Cup 1", 3, 4), (details.Tournament.Name, details.Competitors.Count, details.Duelists.Count));
        Assert.Equal(["Yugi", "Kaiba Corp", "Joey W."], (await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors.Select(c => c.Name));
        Assert.Equal(["yugi", "kaiba", "mokuba", "joey"], (await tournaments.GetTournamentDuelistForDeckPage(1)).Duelists.Select(d => d.CustomUserId));

        // Random fill gives the three competitors positions 1 to 3 in some order; removing them
        // all resets each position to 0.
        await tournaments.RandomFillDuelistToBracket(new RegisterTournamentModel { TournamentId = 1 });
        Assert.Equal([1, 2, 3], (await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors.Select(c => c.BracketPosition).Order());
        await tournaments.RemoveAllDuelistFromBracket(new RegisterTournamentModel { TournamentId = 1 });
        Assert.All((await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors, c => Assert.Equal(0, c.BracketPosition));

        // Elimination moves a random half of the leaders up: one of three, then none of one.
        await tournaments.Up1RankEliminationRandom(new Tournaments { Id = 1 });
        // Every rank starts at 0, so the sum counts promotions: one after the first round, still
        // one after the second.
        Assert.Equal(1, (await Ranks(tournaments)).Sum());
        await tournaments.Up1RankEliminationRandom(new Tournaments { Id = 1 });
        Assert.Equal(1, (await Ranks(tournaments)).Sum());
        // The promoted competitor is random, so its Id comes from its place in the rank list,
        // whose order matches Ids 1 to 3.
        var leader = (await Ranks(tournaments)).IndexOf(1) + 1;
        await tournaments.RemoveRound(new Competitor { Id = leader });
        // The second removal finds rank 0 and must leave it there, because the final ranks 2, 0, 1
        // require every competitor to be back at 0 first.
        await tournaments.RemoveRound(new Competitor { Id = leader });
        await tournaments.UpgradeRankCompetitor(new Competitor { Id = 1 });
        // The upgrade adds one to competitor 1, and the Swiss step adds one to each listed
        // competitor, giving 2, 0 and 1.
        await tournaments.Up1RankSwissRoundRobin(new Tournaments { Id = 1, Competitors = [new() { Id = 1 }, new() { Id = 3 }] });
        Assert.Equal([2, 0, 1], await Ranks(tournaments));
        await tournaments.Up1RankSwissRoundRobinRandom(new Tournaments { Id = 1 });
        // The random Swiss step adds one rank in total, taking the sum from 3 to 4.
        Assert.Equal(4, (await Ranks(tournaments)).Sum());

        await tournaments.RegisterVote(new VoteRequest { TournamentId = 1, CompetitorId = 1, CustomUserId = "a" });
        await tournaments.RegisterVote(new VoteRequest { TournamentId = 1, CompetitorId = 1, CustomUserId = "b" });
        await tournaments.RegisterVote(new VoteRequest { TournamentId = 1, CompetitorId = 3, CustomUserId = "c" });
        // Counts come back in competitor order, including a zero for competitor 2.
        Assert.Equal([2, 0, 1], (await tournaments.GetVote(new VoteViewRequest { TournamentId = 1 })).Select(v => v.Count));

        // Removing duelist 4, team competitor 2 and the single user's registration leaves only
        // competitor 3, with no duelists.
        await tournaments.RemoveRegisterDuelist(new Duelist { Id = 4 });
        await tournaments.RemoveRegisterTeam(new Competitor { Id = 2 });
        await tournaments.CancelRegister(new RegisterTournamentModel { TournamentId = 1, CustomUserId = "yugi" });
        site.Prerender();
        var model = await tournaments.GetTournamentTeamAndDuelistModel(1);
        Assert.Equal(["Joey W."], model.Competitors.Select(c => c.Name));
        Assert.Empty(model.Duelists);
        // The new duelist takes Id 5 and the new competitor Id 4, continuing the numbering;
        // deleting both leaves one competitor.
        await tournaments.AddDuelist(new Duelist { TournamentId = 1, CompetitorId = 3, CustomUserId = "joey" });
        await tournaments.DeleteDuelist(new Duelist { Id = 5 });
        await tournaments.AddCompetitor(new Competitor { TournamentId = 1, Name = "Mai" });
        await tournaments.DeleteCompetitor(new Competitor { Id = 4 });
        Assert.Single((await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors);
        await tournaments.DeleteAllCompetitorDuelist(1);
        Assert.Empty((await tournaments.GetTournamentTeamAndDuelistModel(1)).Competitors);
    }

    [Fact]
    public async Task TournamentStatistics()
    {
        using var site = await Site.SpeedDuel();
        await Tournaments(site);
        var decks = site.Get<IDeckService>();
        foreach (var archetype in new[] { "Blue-Eyes", "Dark Magician", "Blue-Eyes" })
        {
            await decks.AddDeckTournamentTool(new TournamentDeck { TournamentId = 1, Deck = new Deck { GameplayTypeId = 1, Archetype = archetype } });
        }
        var statistics = site.Get<ITournamentStatisticsService>();
        // Both calculations run before the read. Shares are counted per archetype, with the
        // repeated one at 2, and the percentages sum to 100 within three decimals.
        await statistics.CalculateTournamentStatistics(1);
        await statistics.CalculateTournamentStatisticsTool(1);
        var shares = await statistics.GetTournamentStatisticsById(1);
        Assert.Equal([("Blue-Eyes", 2), ("Dark Magician", 1)], shares.Select(s => (s.Archetype, s.Count)));
        Assert.Equal(100, shares.Sum(s => s.Percent), 3);
        // Filtering by slug keeps only Weekly, the type on gameplay 1; type 1 lists Cup 1 and Cup
        // 2; tournament 2, which has no decks, has no shares.
        Assert.Equal(["Weekly"], (await statistics.GetStatisticsTournamentsTypeByGameplay("speed-duel")).Select(t => t.Name));
        Assert.Equal([1, 2], (await statistics.GetStatisticsTournamentsByTournamentsTypeId(1)).Select(t => t.Id));
        Assert.Empty(await statistics.GetTournamentStatisticsById(2));
    }

    [Fact]
    public async Task Users()
    {
        using var site = await Site.SpeedDuel();
        var users = site.Get<IUserService>();
        // The new user's id comes back as a GUID string, which GetUserProfile later takes in
        // parsed form.
        var id = await users.AddCustomUser(new CustomUser { Email = "yugi@site.example", UserName = "Yugi", Role = "Admin" });
        Assert.True(Guid.TryParse(id, out var guid));
        var shop = await users.AddShopCustomUser(new CustomUser { Email = "shop@site.example" });
        await site.Get<IDeckService>().AddDeck(new Deck { GameplayTypeId = 1, CustomUserId = id });

        Assert.Equal(2, (await users.GetAllUser(true)).Count);
        Assert.Equal(["Admin"], (await users.GetAllRole()).Select(r => r.Name));
        Assert.Equal([(id, "Admin")], (await users.GetUserRole()).Select(r => (r.UserId, r.RoleName)));
        Assert.Equal(["Yugi"], (await users.GetListUserInAboutPage()).Select(u => u.UserName));
        Assert.Single((await users.GetUserProfile(guid)).Decks);

        // UpdateUserDeck changes the count that GetAllUser(false) reports, yet the by-email read
        // still shows 0 until EditCustomUser sets DeckNumber 5.
        Assert.Equal(0, (await users.GetSingleUserByEmail("yugi@site.example")).DeckNumber);
        await users.UpdateUserDeck(id, 5);
        Assert.Equal(5, (await users.GetAllUser(false))[0].DeckNumber);
        Assert.Equal(0, (await users.GetSingleUserByEmail("yugi@site.example")).DeckNumber);
        await users.EditCustomUser(new CustomUser { Id = id, Email = "yugi@site.example", UserName = "Yugi Muto", Role = "Admin", DeckNumber = 5 });
        var edited = await users.GetSingleUserByEmail("yugi@site.example");
        Assert.Equal(("Yugi Muto", 5), (edited.UserName, edited.DeckNumber));

        // After the email change, the same id is found under the new address, and the password
        // change answers with that id.
        await users.ChangeUserEmail(new CustomUser { Id = id, Email = "muto@site.example" });
        Assert.Equal(id, (await users.GetSingleUserByEmail("muto@site.example")).Id);
        Assert.Equal(id, (await users.ChangeUserPassword(new CustomUser { Id = id, Email = "muto@site.example", Password = "Kuriboh!1" })).UserId);
        // Deleting the shop user leaves one user; an unknown email gives an object whose Email is
        // null, not a null result.
        await users.DeleteCustomUser(new CustomUser { Id = shop });
        Assert.Equal([id], (await users.GetAllUser(false)).Select(u => u.Id));
        Assert.Null((await users.GetSingleUserByEmail("nobody@site.example")).Email);
        // With the prerendering context set, the by-email read returns the password set above.
        site.Prerender();
        Assert.Equal("Kuriboh!1", (await users.GetSingleUserByEmail("muto@site.example")).Password);
    }
}
