/*
 * Forwards tournament, competitor, duelist, tournament-type, registration, ranking and vote
 * operations to HTTP endpoints under api/Tournaments, sending and receiving JSON. Most methods
 * await an HttpClient from the authenticated factory. If that client has no base address, they
 * give it the scheme, host and port of the _currentUrl environment variable, then POST the
 * argument or GET and deserialize the reply. A few read methods use the anonymous factory instead
 * and never set a base address. Each call builds its own client, so nothing is shared between
 * calls except the three injected dependencies. The two RegisterTournament overloads throw on a
 * non-success status, while the other writes return once any response arrives.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.Json;
using ZENRETIA2.Shared;
using System.Net.Http.Json; 
using Microsoft.Extensions.Http;

namespace InterfaceService.Services
{
    /// <summary>
    /// Each public method maps to one endpoint, and its route name matches the method name except
    /// for the team RegisterTournament overload and GetVote. Callers get exceptions from the HTTP
    /// stack on network failure, and from GetFromJsonAsync on a non-success status or malformed
    /// JSON.
    /// </summary>
    public class TournamentService : ITournamentService
    {
        /// <summary>
        /// Source of clients for calls that need the user's credentials. CreateClient is awaited,
        /// so obtaining a client may itself be asynchronous.
        /// </summary>
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        /// <summary>
        /// Source of clients for public reads. Its client is used without the base-address
        /// fallback, so its factory must supply an absolute base address.
        /// </summary>
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        /// <summary>
        /// Consulted only by GetTournamentTeamAndDuelistModel, to choose between a blocking and an
        /// awaited request.
        /// </summary>
        private readonly IPrerenderService _prerenderService;

        /// <summary>
        /// Stores the injected services as they are; none of them is checked for null here, so a
        /// null dependency only fails when a method first uses it.
        /// </summary>
        public TournamentService(
            IAuthenticatedHttpClient httpClient, 
            IAnonymousHttpClient anonymousHttpClient,
            IPrerenderService prerenderService
        )
        {
            _authenticatedHttpClient = httpClient;
            _anonymousHttpClient = anonymousHttpClient;
            _prerenderService = prerenderService;
        }

        /// <summary>
        /// Sends a new competitor to the server. The same three steps repeat across the
        /// authenticated methods: get a client, make sure it has a base address, send the request.
        /// </summary>
        public async Task AddCompetitor(Competitor Competitor)
        {
            var postCompetitorClient = await _authenticatedHttpClient.CreateClient();
            if (postCompetitorClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postCompetitorClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // The returned HttpResponseMessage is not inspected, so a 4xx or 5xx reply completes
            // the task normally.
            await postCompetitorClient.PostAsJsonAsync("api/Tournaments/AddCompetitor", Competitor);
        }

        /// <summary>
        /// Same pattern as AddCompetitor, posting a Duelist to AddDuelist.
        /// </summary>
        public async Task AddDuelist(Duelist Duelist)
        {
            var postDuelistClient = await _authenticatedHttpClient.CreateClient();
            if (postDuelistClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postDuelistClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postDuelistClient.PostAsJsonAsync("api/Tournaments/AddDuelist", Duelist);
        }

        /// <summary>
        /// Posts a whole Tournaments object to create a tournament.
        /// </summary>
        public async Task AddTournaments(Tournaments Tournaments)
        {
            var postTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentClient.PostAsJsonAsync("api/Tournaments/AddTournaments", Tournaments);
        }

        /// <summary>
        /// Posts a TournamentsType to create a tournament type.
        /// </summary>
        public async Task AddTournamentsType(TournamentsType TournamentType)
        {
            var postTournamentTypeClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentTypeClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentTypeClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentTypeClient.PostAsJsonAsync("api/Tournaments/AddTournamentsType", TournamentType);
        }

        /// <summary>
        /// Deletion is requested with a POST carrying the full competitor object rather than an
        /// HTTP DELETE with an id, so the server identifies the record from the JSON body.
        /// </summary>
        public async Task DeleteCompetitor(Competitor Competitor)
        {
            var postCompetitorClient = await _authenticatedHttpClient.CreateClient();
            if (postCompetitorClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postCompetitorClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postCompetitorClient.PostAsJsonAsync("api/Tournaments/DeleteCompetitor", Competitor);
        }

        /// <summary>
        /// Posts the duelist to DeleteDuelist, identified by its JSON body as with competitors.
        /// </summary>
        public async Task DeleteDuelist(Duelist Duelist)
        {
            var postDuelistClient = await _authenticatedHttpClient.CreateClient();
            if (postDuelistClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postDuelistClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postDuelistClient.PostAsJsonAsync("api/Tournaments/DeleteDuelist", Duelist);
        }

        /// <summary>
        /// Posts the tournament to DeleteTournaments.
        /// </summary>
        public async Task DeleteTournaments(Tournaments Tournaments)
        {
            var postTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentClient.PostAsJsonAsync("api/Tournaments/DeleteTournaments", Tournaments);
        }

        /// <summary>
        /// Posts the tournament type to DeleteTournamentsType.
        /// </summary>
        public async Task DeleteTournamentsType(TournamentsType TournamentType)
        {
            var postTournamentTypeClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentTypeClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentTypeClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentTypeClient.PostAsJsonAsync("api/Tournaments/DeleteTournamentsType", TournamentType);
        }

        /// <summary>
        /// Posts the edited competitor; the server receives the whole object, so every property
        /// sent replaces what it holds as the server decides.
        /// </summary>
        public async Task EditCompetitor(Competitor Competitor)
        {
            var postCompetitorClient = await _authenticatedHttpClient.CreateClient();
            if (postCompetitorClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postCompetitorClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postCompetitorClient.PostAsJsonAsync("api/Tournaments/EditCompetitor", Competitor);
        }

        /// <summary>
        /// Cancels a team's registration, identified by the Competitor sent in the body.
        /// </summary>
        public async Task RemoveRegisterTeam(Competitor Competitor)
        {
            var postCompetitorClient = await _authenticatedHttpClient.CreateClient();
            if (postCompetitorClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postCompetitorClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postCompetitorClient.PostAsJsonAsync("api/Tournaments/RemoveRegisterTeam", Competitor);
        }
        /// <summary>
        /// Duelist counterpart of RemoveRegisterTeam, posting the Duelist.
        /// </summary>
        public async Task RemoveRegisterDuelist(Duelist Duelist)
        {
            var postDuelistClient = await _authenticatedHttpClient.CreateClient();
            if (postDuelistClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postDuelistClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postDuelistClient.PostAsJsonAsync("api/Tournaments/RemoveRegisterDuelist", Duelist);
        }

        /// <summary>
        /// Posts the edited duelist to EditDuelist.
        /// </summary>
        public async Task EditDuelist(Duelist Duelist)
        {
            var postDuelistClient = await _authenticatedHttpClient.CreateClient();
            if (postDuelistClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postDuelistClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postDuelistClient.PostAsJsonAsync("api/Tournaments/EditDuelist", Duelist);
        }

        /// <summary>
        /// Posts the edited tournament to EditTournaments.
        /// </summary>
        public async Task EditTournaments(Tournaments Tournaments)
        {
            var postTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentClient.PostAsJsonAsync("api/Tournaments/EditTournaments", Tournaments);
        }

        /// <summary>
        /// Posts the edited tournament type to EditTournamentsType.
        /// </summary>
        public async Task EditTournamentsType(TournamentsType TournamentType)
        {
            var postTournamentTypeClient = await _authenticatedHttpClient.CreateClient();
            if (postTournamentTypeClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                postTournamentTypeClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await postTournamentTypeClient.PostAsJsonAsync("api/Tournaments/EditTournamentsType", TournamentType);
        }


        /// <summary>
        /// Authenticated read of every tournament. GetFromJsonAsync throws HttpRequestException on
        /// a non-success status, and returns null if the body is the JSON literal null.
        /// </summary>
        public async Task<List<Tournaments>> GetAllTournaments()
        {
            var getTournamentClient = await _authenticatedHttpClient.CreateClient();
            var tournaments = new List<Tournaments>();
            if (getTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                getTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // Relative path, resolved against the base address ensured just above.
            var result = await getTournamentClient.GetFromJsonAsync<List<Tournaments>>("api/Tournaments/GetAllTournaments");           
            return result;
        }

        /// <summary>
        /// Same shape as GetAllTournaments against GetLatestTournament, and it also returns a list,
        /// even though the route name is singular.
        /// </summary>
        public async Task<List<Tournaments>> GetLatestTournament()
        {
            var getTournamentClient = await _authenticatedHttpClient.CreateClient();
            var tournaments = new List<Tournaments>();
            if (getTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                getTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            var result = await getTournamentClient.GetFromJsonAsync<List<Tournaments>>("api/Tournaments/GetLatestTournament");          
            return result;
        }

        /// <summary>
        /// Public read through the anonymous client. The slug is concatenated without URL encoding,
        /// so it must already be path-safe: a value like a/b would add an extra path segment, and ?
        /// or # would start a query or fragment.
        /// </summary>
        public async Task<List<Tournaments>> GetActiveTournamentByGameplay(string slug)
        {
            var tournaments = new List<Tournaments>();
            var result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Tournaments>>("api/Tournaments/GetActiveTournamentByGameplay/" + slug);
            return result;
        }

        /// <summary>
        /// Fetches the details page with a POST, because the request is an object sent as a JSON
        /// body rather than a path value.
        /// </summary>
        public async Task<TournamentDetailsPage>GetTournamentDetailsByTournamentRequest(TournamentRequest TournamentRequest)
        {
            var TournamentDetails = new TournamentDetailsPage();
            var result = await _anonymousHttpClient.CreateAnonymousClient().PostAsJsonAsync("api/Tournaments/GetTournamentDetailsByTournamentRequest", TournamentRequest);
            // The body is deserialized whatever the status code, so the caller's handling of
            // failures depends on what the server puts in an error body.
            return await result.Content.ReadFromJsonAsync<TournamentDetailsPage>();
        }

        /// <summary>
        /// Public read of a tournament's teams and duelists by id, the only method whose behaviour
        /// depends on prerendering.
        /// </summary>
        public async Task<TournamentTeamAndDuelistModel>GetTournamentTeamAndDuelistModel(int id)
        {
            var TournamentDetails = new TournamentTeamAndDuelistModel();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            // When prerendering, the request runs on a thread-pool thread through Task.Run, and
            // the current thread blocks on GetResult until it finishes. That branch contains no
            // await, so the method completes synchronously and returns an already-finished task.
            // Otherwise the request is awaited normally.
            if (_prerenderService.IsPrerendering())
            {
                // The null-forgiving operator only silences the compiler; a JSON null body still
                // yields null here.
                TournamentDetails = Task.Run(() => client.GetFromJsonAsync<TournamentTeamAndDuelistModel>($"api/Tournaments/GetTournamentTeamAndDuelistModel/{id}")).GetAwaiter().GetResult()!;
            }
            else
            {
                TournamentDetails = await client.GetFromJsonAsync<TournamentTeamAndDuelistModel>($"api/Tournaments/GetTournamentTeamAndDuelistModel/{id}");
            }
            return TournamentDetails;
        }

        /// <summary>
        /// Anonymous GET by id for the deck page model; the id is an int, so interpolating it needs
        /// no encoding.
        /// </summary>
        public async Task<TournamentDeckModel>GetTournamentDuelistForDeckPage(int id)
        {
            var TournamentDetails = new TournamentDeckModel();
            var result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<TournamentDeckModel>($"api/Tournaments/GetTournamentDuelistForDeckPage/{id}");
            return result;
        }

        /// <summary>
        /// Authenticated read of all tournament types, using the same base-address fallback as the
        /// write methods.
        /// </summary>
        public async Task<List<TournamentsType>> GetAllTournamentsType()
        {
            var gettTournamentTypeClient = await _authenticatedHttpClient.CreateClient();
            var tournamentsType = new List<TournamentsType>();
            if (gettTournamentTypeClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                gettTournamentTypeClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            var result = await gettTournamentTypeClient.GetFromJsonAsync<List<TournamentsType>>("api/Tournaments/GetAllTournamentsType");
            return result;
        }

        /// <summary>
        /// Registers a single duelist. EnsureSuccessStatusCode throws HttpRequestException on any
        /// non-2xx reply, so callers can tell a rejected registration from a successful one.
        /// </summary>
        public async Task RegisterTournament(RegisterTournamentModel RegisterTournamentModel)
        {
            var RegisterTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (RegisterTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                RegisterTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            var response = await RegisterTournamentClient.PostAsJsonAsync("api/Tournaments/RegisterTournament", RegisterTournamentModel);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Overload chosen by the argument's static type. It posts team registrations to
        /// RegisterTeamTournament instead of RegisterTournament and also throws on a non-success
        /// status.
        /// </summary>
        public async Task RegisterTournament(RegisterTeamTournamentModel RegisterTournamentTeamModel)
        {
            var RegisterTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (RegisterTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                RegisterTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            var response = await RegisterTournamentClient.PostAsJsonAsync("api/Tournaments/RegisterTeamTournament", RegisterTournamentTeamModel);
            response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Posts the registration model to undo a registration; unlike the register calls, a
        /// failure status is not raised.
        /// </summary>
        public async Task CancelRegister(RegisterTournamentModel RegisterTournamentModel)
        {
            var RegisterTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (RegisterTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                RegisterTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await RegisterTournamentClient.PostAsJsonAsync("api/Tournaments/CancelRegister", RegisterTournamentModel);
        }

        /// <summary>
        /// Asks the server to place registered duelists into the bracket at random. The placement
        /// happens on the server, so repeated calls may give different brackets.
        /// </summary>
        public async Task RandomFillDuelistToBracket(RegisterTournamentModel RegisterTournamentModel)
        {
            var RegisterTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (RegisterTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                RegisterTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await RegisterTournamentClient.PostAsJsonAsync("api/Tournaments/RandomFillDuelistToBracket", RegisterTournamentModel);
        }

        /// <summary>
        /// Reverse of RandomFillDuelistToBracket, taking the same model; the response is ignored.
        /// </summary>
        public async Task RemoveAllDuelistFromBracket(RegisterTournamentModel RegisterTournamentModel)
        {
            var RegisterTournamentClient = await _authenticatedHttpClient.CreateClient();
            if (RegisterTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                RegisterTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await RegisterTournamentClient.PostAsJsonAsync("api/Tournaments/RemoveAllDuelistFromBracket", RegisterTournamentModel);
        }

        /// <summary>
        /// Authenticated GET of one tournament type by its integer id.
        /// </summary>
        public async Task<TournamentsType> GetTournamentTypeById(int id)
        {
            var gettTournamentTypeClient = await _authenticatedHttpClient.CreateClient();
            var TournamentsType = new TournamentsType();
            if (gettTournamentTypeClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                gettTournamentTypeClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            var result = await gettTournamentTypeClient.GetFromJsonAsync<TournamentsType>($"api/Tournaments/GetTournamentTypeById/{id}");
            return result;
        }

        /// <summary>
        /// Unlike GetTournamentTypeById, a single tournament is fetched through the anonymous
        /// client, so it works without credentials.
        /// </summary>
        public async Task<Tournaments> GetTournamentById(int id)
        {
            var TournamentsType = new Tournaments();
            var result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<Tournaments>($"api/Tournaments/GetTournamentById/{id}");
            return result;
        }

        /// <summary>
        /// Posts a competitor to UpgradeRankCompetitor; how the rank changes is decided by the
        /// server.
        /// </summary>
        public async Task UpgradeRankCompetitor(Competitor Competitor)
        {
            var UpgradeRankCompetitorClient = await _authenticatedHttpClient.CreateClient();
            if (UpgradeRankCompetitorClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                UpgradeRankCompetitorClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await UpgradeRankCompetitorClient.PostAsJsonAsync("api/Tournaments/UpgradeRankCompetitor", Competitor);

        }

        /// <summary>
        /// Posts the tournament to advance its Swiss or round-robin ranking by one step, as the
        /// server defines it.
        /// </summary>
        public async Task Up1RankSwissRoundRobin(Tournaments Tournaments)
        {
            var Up1RankSwissRoundRobinClient = await _authenticatedHttpClient.CreateClient();
            if (Up1RankSwissRoundRobinClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                Up1RankSwissRoundRobinClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await Up1RankSwissRoundRobinClient.PostAsJsonAsync("api/Tournaments/Up1RankSwissRoundRobin", Tournaments);

        }

        /// <summary>
        /// Randomised variant of Up1RankSwissRoundRobin, taking the same Tournaments argument and
        /// differing only in the route.
        /// </summary>
        public async Task Up1RankSwissRoundRobinRandom(Tournaments Tournaments)
        {
            var Up1RankSwissRoundRobinClient = await _authenticatedHttpClient.CreateClient();
            if (Up1RankSwissRoundRobinClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                Up1RankSwissRoundRobinClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await Up1RankSwissRoundRobinClient.PostAsJsonAsync("api/Tournaments/Up1RankSwissRoundRobinRandom", Tournaments);

        }

        /// <summary>
        /// Elimination-format counterpart of the random Swiss advance, again posting the whole
        /// tournament.
        /// </summary>
        public async Task Up1RankEliminationRandom(Tournaments Tournaments)
        {
            var Up1RankEliminationRandomClient = await _authenticatedHttpClient.CreateClient();
            if (Up1RankEliminationRandomClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                Up1RankEliminationRandomClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await Up1RankEliminationRandomClient.PostAsJsonAsync("api/Tournaments/Up1RankEliminationRandom", Tournaments);

        }

        /// <summary>
        /// Posts a competitor to RemoveRound; the response is not checked.
        /// </summary>
        public async Task RemoveRound(Competitor competitor)
        {
            var removeRoundClient = await _authenticatedHttpClient.CreateClient();
            if (removeRoundClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                removeRoundClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await removeRoundClient.PostAsJsonAsync("api/Tournaments/RemoveRound", competitor);

        }

        /// <summary>
        /// The userId is appended to the path unencoded, so characters such as / or ? in it would
        /// change the request path or start a query string.
        /// </summary>
        public async Task<List<TournamentsType>> GetTournamentsTypeByUserId(string userId)
        {
            var getTournamentClient = await _authenticatedHttpClient.CreateClient();
            var tournaments = new List<TournamentsType>();
            if (getTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                getTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            var result = await getTournamentClient.GetFromJsonAsync<List<TournamentsType>>("api/Tournaments/GetTournamentsTypeByUserId/" + userId);
            return result;
        }

        /// <summary>
        /// Same as GetTournamentsTypeByUserId but returns tournaments, with the same unencoded
        /// userId path segment.
        /// </summary>
        public async Task<List<Tournaments>> GetTournamentsByUserId(string userId)
        {
            var getTournamentClient = await _authenticatedHttpClient.CreateClient();
            var tournaments = new List<Tournaments>();
            if (getTournamentClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                getTournamentClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            var result = await getTournamentClient.GetFromJsonAsync<List<Tournaments>>("api/Tournaments/GetTournamentsByUserId/" + userId);
            return result;
        }
        /// <summary>
        /// Requests removal of every competitor and duelist of one tournament with an HTTP GET on
        /// an id-suffixed path, not a POST or DELETE. The response is discarded.
        /// </summary>
        public async Task DeleteAllCompetitorDuelist(int tournamentId)
        {
            var DeleteAllCompetitorDuelistClient = await _authenticatedHttpClient.CreateClient();
            if (DeleteAllCompetitorDuelistClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                DeleteAllCompetitorDuelistClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await DeleteAllCompetitorDuelistClient.GetAsync($"api/Tournaments/DeleteAllCompetitorDuelist/{tournamentId}");
        }

        /// <summary>
        /// Reads votes by posting a request object. The reply body is deserialized as a list
        /// without checking the status code, and a JSON null body returns null.
        /// </summary>
        public async Task<List<VoteView>> GetVote(VoteViewRequest request)
        {
            var voteViewClient = await _authenticatedHttpClient.CreateClient();
            var voteView = new List<VoteView>();
            if (voteViewClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                voteViewClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            var response = await voteViewClient.PostAsJsonAsync("api/Tournaments/vote",  request);
            var content = await response.Content.ReadFromJsonAsync<List<VoteView>>();
            return content;
        }

        /// <summary>
        /// Posts a vote to RegisterVote; a rejected vote does not raise an exception here.
        /// </summary>
        public async Task RegisterVote(VoteRequest request)
        {
            var voteViewClient = await _authenticatedHttpClient.CreateClient();
            if (voteViewClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                voteViewClient.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }

            await voteViewClient.PostAsJsonAsync("api/Tournaments/RegisterVote", request);

        }
    }
}
