// Stand-in server, tournament area: api/Tournaments (types, tournaments, competitors and duelists,
// registration, bracket, rounds, votes, ban lists) and api/TournamentStatistics, counted from the
// tournament's stored decks. Each bracket step is done plainly on the stored competitors.
using ZENRETIA2.Shared;

namespace ApiServer;

public static class TournamentArea
{
    /// <summary>
    /// One more rank for a random half of the competitors.
    /// </summary>
    private static void RandomHalfUp(List<Competitor> competitors) => competitors.OrderBy(_ => Random.Shared.Next()).Take(competitors.Count / 2).ToList().ForEach(c => c.Rank++);

    public static void MapTournament(this WebApplication app, Store store)
    {
        var api = app.MapGroup("api/Tournaments");
        List<Competitor> Competitors(int tournamentId) => store.Where<Competitor>(c => c.TournamentId == tournamentId);
        List<Duelist> Duelists(int tournamentId) => store.Where<Duelist>(d => d.TournamentId == tournamentId);
        Tournaments Tournament(int id) => store.Find<Tournaments>(t => t.Id == id);
        void RemoveCompetitor(int id)
        {
            store.Of<Competitor>().RemoveAll(c => c.Id == id);
            store.Of<Duelist>().RemoveAll(d => d.CompetitorId == id);
        }
        // A withdrawn registration keeps its records, no longer in the tournament.
        void Withdraw(int competitorId)
        {
            store.Where<Competitor>(c => c.Id == competitorId).ForEach(c => c.TournamentId = 0);
            store.Where<Duelist>(d => d.CompetitorId == competitorId).ForEach(d => d.TournamentId = 0);
        }
        // A registration needs a stored tournament that the users have not joined yet.
        IResult Register(int tournamentId, string name, List<string> userIds)
        {
            if (Tournament(tournamentId) is null || Duelists(tournamentId).Any(d => userIds.Contains(d.CustomUserId)))
            {
                return Results.BadRequest("The tournament is unknown or the duelist is registered already.");
            }
            var team = store.Add(new Competitor { TournamentId = tournamentId, Name = name });
            userIds.ForEach(user => store.Add(new Duelist { TournamentId = tournamentId, CompetitorId = team.Id, Name = user, CustomUserId = user }));
            return Results.Ok();
        }

        api.MapPost("AddTournamentsType", (TournamentsType type) => store.Add(type));
        api.MapPost("EditTournamentsType", (TournamentsType type) => store.Edit(type));
        api.MapPost("DeleteTournamentsType", (TournamentsType type) => store.Delete(type));
        api.MapGet("GetAllTournamentsType", () => store.Of<TournamentsType>());
        api.MapGet("GetTournamentTypeById/{id:int}", (int id) => store.Single<TournamentsType>(t => t.Id == id));
        api.MapGet("GetTournamentsTypeByUserId/{userId}", (string userId) => store.Where<TournamentsType>(t => t.CustomUserId == userId));
        api.MapPost("AddTournaments", (Tournaments tournament) => store.Add(tournament));
        api.MapPost("EditTournaments", (Tournaments tournament) => store.Edit(tournament));
        api.MapPost("DeleteTournaments", (Tournaments tournament) => store.Delete(tournament));
        api.MapGet("GetAllTournaments", () => store.Of<Tournaments>());
        api.MapGet("GetLatestTournament", () => store.Of<Tournaments>().OrderByDescending(t => t.Id).Take(5).ToList());
        api.MapGet("GetTournamentById/{id:int}", (int id) => store.Single<Tournaments>(t => t.Id == id));
        api.MapGet("GetTournamentsByUserId/{userId}", (string userId) => store.Where<Tournaments>(t => t.CustomUserId == userId));
        api.MapGet("GetActiveTournamentByGameplay/{slug}", (string slug) => store.Where<Tournaments>(t => t.IsActive && store.IsGameplay(t.GameplayTypeId, slug)));
        api.MapPost("GetTournamentDetailsByTournamentRequest", (TournamentRequest request) => Tournament(request.TournamentId) is { } tournament ? Results.Ok(new TournamentDetailsPage { Tournament = tournament, Competitors = Competitors(tournament.Id), Duelists = Duelists(tournament.Id) }) : Results.NotFound());
        api.MapGet("GetTournamentTeamAndDuelistModel/{id:int}", (int id) => new TournamentTeamAndDuelistModel { Competitors = Competitors(id), Duelists = Duelists(id) });
        api.MapGet("GetTournamentDuelistForDeckPage/{id:int}", (int id) => Tournament(id) is { } tournament ? Results.Ok(new TournamentDeckModel { Tournament = tournament, Duelists = Duelists(id) }) : Results.NotFound());

        api.MapPost("AddCompetitor", (Competitor competitor) => store.Add(competitor));
        api.MapPost("EditCompetitor", (Competitor competitor) => store.Edit(competitor));
        api.MapPost("DeleteCompetitor", (Competitor competitor) => store.Delete(competitor));
        api.MapPost("RemoveRegisterTeam", (Competitor competitor) => Withdraw(competitor.Id));
        api.MapPost("AddDuelist", (Duelist duelist) => store.Add(duelist));
        api.MapPost("EditDuelist", (Duelist duelist) => store.Edit(duelist));
        api.MapPost("DeleteDuelist", (Duelist duelist) => store.Delete(duelist));
        api.MapPost("RemoveRegisterDuelist", (Duelist duelist) => store.Where<Duelist>(d => d.Id == duelist.Id).ForEach(d => d.TournamentId = 0));
        api.MapGet("DeleteAllCompetitorDuelist/{tournamentId:int}", (int tournamentId) => Competitors(tournamentId).ForEach(c => RemoveCompetitor(c.Id)));
        api.MapPost("RegisterTournament", (RegisterTournamentModel model) => Register(model.TournamentId, model.Name, [model.CustomUserId]));
        api.MapPost("RegisterTeamTournament", (RegisterTeamTournamentModel model) => Register(model.TournamentId, model.TeamName, model.CustomUserIds));
        api.MapPost("CancelRegister", (RegisterTournamentModel model) => Duelists(model.TournamentId).Where(d => d.CustomUserId == model.CustomUserId).ToList().ForEach(d => RemoveCompetitor(d.CompetitorId)));
        api.MapPost("RandomFillDuelistToBracket", (RegisterTournamentModel model) => Competitors(model.TournamentId).OrderBy(_ => Random.Shared.Next()).Select((c, i) => c.BracketPosition = i + 1).ToList());
        api.MapPost("RemoveAllDuelistFromBracket", (RegisterTournamentModel model) => Competitors(model.TournamentId).ForEach(c => c.BracketPosition = 0));

        api.MapPost("UpgradeRankCompetitor", (Competitor competitor) => store.Where<Competitor>(c => c.Id == competitor.Id).ForEach(c => c.Rank++));
        api.MapPost("RemoveRound", (Competitor competitor) => store.Where<Competitor>(c => c.Id == competitor.Id && c.Rank > 0).ForEach(c => c.Rank--));
        api.MapPost("Up1RankSwissRoundRobin", (Tournaments tournament) => Competitors(tournament.Id).Where(c => tournament.Competitors.Any(w => w.Id == c.Id)).ToList().ForEach(c => c.Rank++));
        api.MapPost("Up1RankSwissRoundRobinRandom", (Tournaments tournament) => RandomHalfUp(Competitors(tournament.Id)));
        api.MapPost("Up1RankEliminationRandom", (Tournaments tournament) =>
        {
            var remaining = Competitors(tournament.Id);
            RandomHalfUp(remaining.Where(c => c.Rank == remaining.Max(r => r.Rank)).ToList());
        });

        api.MapPost("RegisterVote", (VoteRequest vote) => store.Keep(vote));
        api.MapPost("vote", (VoteViewRequest request) => Competitors(request.TournamentId).Select(c => new VoteView { CompetitorId = c.Id, Name = c.Name, Count = store.Where<VoteRequest>(v => v.CompetitorId == c.Id).Count }).ToList());

        api.MapGet("GetBanlistByTournamentId/{id:int}", (int id) => store.Find<TournamentBanlist>(b => b.TournamentId == id)?.Cards ?? []);
        api.MapPost("SaveBanlist", (TournamentBanlist banlist) =>
        {
            if (banlist.TournamentId <= 0)
            {
                return Results.BadRequest("A ban list belongs to a tournament.");
            }
            store.Of<TournamentBanlist>().RemoveAll(b => b.TournamentId == banlist.TournamentId);
            return Results.Ok(store.Add(banlist));
        });

        var statistics = app.MapGroup("api/TournamentStatistics");
        void Calculate(int id)
        {
            var decks = store.Where<Deck>(d => d.TournamentId == id);
            store.Of<TournamentStatistics>().RemoveAll(s => s.TournamentId == id);
            decks.GroupBy(d => d.Archetype).ToList().ForEach(g => store.Add(new TournamentStatistics { TournamentId = id, Archetype = g.Key, Count = g.Count(), Percent = 100.0 * g.Count() / decks.Count }));
        }
        statistics.MapGet("CalculateTournamentStatistics/{id:int}", (int id) => Calculate(id));
        statistics.MapGet("CalculateTournamentStatisticsTool/{id:int}", (int id) => Calculate(id));
        statistics.MapGet("GetTournamentStatisticsById/{id:int}", (int id) => store.Where<TournamentStatistics>(s => s.TournamentId == id));
        statistics.MapGet("GetStatisticsTournamentsTypeByGameplay/{gameplay}", (string gameplay) => store.Where<TournamentsType>(t => store.IsGameplay(t.GameplayTypeId, gameplay) && store.Where<Tournaments>(x => x.TournamentsTypeId == t.Id).Any(x => store.Find<TournamentStatistics>(s => s.TournamentId == x.Id) != null)));
        statistics.MapGet("GetStatisticsTournamentsByTournamentsTypeId/{id:int}", (int id) => store.Where<Tournaments>(t => t.TournamentsTypeId == id));
    }
}
