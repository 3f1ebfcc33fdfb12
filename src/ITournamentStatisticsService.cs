/*
 * Tournament statistics: read them by tournament id, or step from a gameplay to its tournament
 * types and then to their tournaments, and trigger calculation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface ITournamentStatisticsService
    {
        Task<List<TournamentStatistics>> GetTournamentStatisticsById(int id);
        Task<List<TournamentsType>> GetStatisticsTournamentsTypeByGameplay(string gameplay);
        Task<List<Tournaments>> GetStatisticsTournamentsByTournamentsTypeId(int id);

        /// <summary>
        /// Both calculation methods take a tournament id and return no value; their results are
        /// read back with GetTournamentStatisticsById.
        /// </summary>
        Task CalculateTournamentStatistics(int id);
        Task CalculateTournamentStatisticsTool(int id);
    }
}
