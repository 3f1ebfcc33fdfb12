/*
 * Client-side wrapper for the TournamentStatistics API. The two calculate calls go through the
 * authenticated client as GET requests and return nothing to the caller. The three lookups go
 * through the anonymous client and deserialize a JSON list. Whenever the authenticated client has
 * no base address, the method builds one from the _currentUrl environment variable before sending
 * its relative request.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
	public class TournamentStatisticsService : ITournamentStatisticsService
	{
		private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
		private readonly IAnonymousHttpClient _anonymousHttpClient;

		public TournamentStatisticsService(IAuthenticatedHttpClient httpClient, IAnonymousHttpClient anonymousHttpClient)
		{
			_authenticatedHttpClient = httpClient;
			_anonymousHttpClient = anonymousHttpClient;
		}

		public async Task CalculateTournamentStatistics(int id)
		{
			var _httpClient = await _authenticatedHttpClient.CreateClient();
			// Relative request paths need a base address, so when the authenticated client has
			// none it is rebuilt from the current URL.
			if (_httpClient.BaseAddress is null)
			{
				// The null-forgiving operator only silences the compiler; if _currentUrl is not
				// set, constructing the Uri from null throws.
				var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
				_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
			}
			// The calculation is requested with a GET, and GetAsync does not throw on an error
			// status, so a failed calculation still completes the task.
			var returnValue = await _httpClient.GetAsync($"api/TournamentStatistics/CalculateTournamentStatistics/{id}");
		}

		public async Task CalculateTournamentStatisticsTool(int id)
		{
			var _httpClient = await _authenticatedHttpClient.CreateClient();
			if (_httpClient.BaseAddress is null)
			{
				var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
				_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
			}
			var returnValue = await _httpClient.GetAsync($"api/TournamentStatistics/CalculateTournamentStatisticsTool/{id}");
		}

		public async Task<List<TournamentsType>> GetStatisticsTournamentsTypeByGameplay(string gameplay)
		{
			var returnValue = new List<TournamentsType>();
			// GetFromJsonAsync throws on a non-success status and returns null if the body is the
			// JSON literal null.
			returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<TournamentsType>>("api/TournamentStatistics/GetStatisticsTournamentsTypeByGameplay/" + gameplay);
			return returnValue;
		}

		public async Task<List<Tournaments>> GetStatisticsTournamentsByTournamentsTypeId(int id)
		{
			var returnValue = new List<Tournaments>();
			returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Tournaments>>($"api/TournamentStatistics/GetStatisticsTournamentsByTournamentsTypeId/{id}");
			return returnValue;
		}

		public async Task<List<ZENRETIA2.Shared.TournamentStatistics>> GetTournamentStatisticsById(int id)
		{
			var returnValue = new List<ZENRETIA2.Shared.TournamentStatistics>();
			returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<ZENRETIA2.Shared.TournamentStatistics>>($"api/TournamentStatistics/GetTournamentStatisticsById/{id}");
			return returnValue;
		}
	}
}
