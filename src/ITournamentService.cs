/*
 * Tournament management over async calls: reads and writes for tournament types, tournaments,
 * competitors and duelists, plus registration, bracket filling, rank advancement and voting. Types
 * and tournaments can be listed in full or by user id, and single records are fetched by integer
 * id. One registration model, RegisterTournamentModel, drives registering, cancelling, random
 * bracket filling and clearing the bracket, while team sign-up has its own model. All writes and
 * operations return a bare Task, so any outcome has to be read back through the query methods.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITournamentService
    {
        Task<List<TournamentsType>> GetAllTournamentsType();
        Task<List<TournamentsType>> GetTournamentsTypeByUserId(string userId);
        Task<List<Tournaments>> GetAllTournaments();
        Task<List<Tournaments>> GetLatestTournament();
        Task<List<Tournaments>> GetTournamentsByUserId(string userId);
        /// <summary>
        /// Active tournaments are filtered by a gameplay slug string, not an id.
        /// </summary>
        Task<List<Tournaments>> GetActiveTournamentByGameplay(string slug);
        Task<TournamentDetailsPage> GetTournamentDetailsByTournamentRequest(TournamentRequest TournamentRequest);
        Task<TournamentsType> GetTournamentTypeById(int id);
        Task<Tournaments> GetTournamentById(int id);
        Task<TournamentTeamAndDuelistModel> GetTournamentTeamAndDuelistModel(int id);
        Task<TournamentDeckModel> GetTournamentDuelistForDeckPage(int id);
        Task UpgradeRankCompetitor(Competitor Competitor);
        /// <summary>
        /// This overload registers one duelist; the team overload below takes a
        /// RegisterTeamTournamentModel, so the argument type picks the path.
        /// </summary>
        Task RegisterTournament(RegisterTournamentModel RegisterTournamentModel);
        Task RegisterTournament(RegisterTeamTournamentModel RegisterTournamentTeamModel);
        Task CancelRegister(RegisterTournamentModel RegisterTournamentModel);
        Task RandomFillDuelistToBracket(RegisterTournamentModel RegisterTournamentModel);
        Task RemoveAllDuelistFromBracket(RegisterTournamentModel RegisterTournamentModel);
        /// <summary>
        /// The three rank-advance variants share the same Tournaments argument, so the caller picks
        /// the variant by method name, not by a flag.
        /// </summary>
        Task Up1RankSwissRoundRobin(Tournaments Tournaments);
        Task Up1RankSwissRoundRobinRandom(Tournaments Tournaments);
        Task Up1RankEliminationRandom(Tournaments Tournaments);
        /// <summary>
        /// Removing a round takes a single Competitor, not the whole tournament as the rank-advance
        /// calls do.
        /// </summary>
        Task RemoveRound(Competitor competitor);
        Task AddTournamentsType(TournamentsType TournamentType);
        Task EditTournamentsType(TournamentsType TournamentType);
        Task DeleteTournamentsType(TournamentsType TournamentType);
        Task AddTournaments(Tournaments Tournaments);
        Task EditTournaments(Tournaments Tournaments);
        Task DeleteTournaments(Tournaments Tournaments);
        Task AddCompetitor(Competitor Competitor);
        Task EditCompetitor(Competitor Competitor);
        Task DeleteCompetitor(Competitor Competitor);
        Task AddDuelist(Duelist Duelist);
        Task EditDuelist(Duelist Duelist);
        Task DeleteDuelist(Duelist Duelist);
        Task RemoveRegisterTeam(Competitor Competitor);
        Task RemoveRegisterDuelist(Duelist Duelist);
        /// <summary>
        /// This delete takes only a tournament id, unlike the deletes above, which each take the
        /// entity.
        /// </summary>
        Task DeleteAllCompetitorDuelist(int tournamentId);

        /// <summary>
        /// Voting has its own request types: a VoteViewRequest reads VoteView lists, and a
        /// VoteRequest registers a vote.
        /// </summary>
        Task<List<VoteView>> GetVote(VoteViewRequest request);
        Task RegisterVote(VoteRequest request);
    }
}
