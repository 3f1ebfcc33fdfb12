/*
 * Reads and writes gameplay formats, picking the transport by render state. During prerender the
 * read methods call JSON endpoints through the anonymous client and convert the GameplayType
 * results with ConvertToV2. Otherwise they call gRPC, which returns GameplayTypeV2 directly. Add,
 * edit, delete and list-all go through the authenticated HTTP client instead, taking a base
 * address from the _currentUrl environment variable when the client has none. Which gRPC client
 * answers depends on whether the current navigation URI passes IsSelroRel, and GetSingleGameplay
 * also caches each slug's result in local storage for two hours.
 */
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService;
using static ZENRETIA2.Shared.gRPCService.GameplayTypeService;

namespace InterfaceService.Services
{
    public class GameplayService : IGameplayService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly ILocalStorage _localStorage;
        private readonly IPrerenderService _prerenderService;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        /// <summary>
        /// Injected gRPC client, used for browser-side reads whenever the current page URI does not
        /// pass IsSelroRel.
        /// </summary>
        private readonly GameplayTypeService.GameplayTypeServiceClient _gameplayTypeServiceClient;
        private readonly NavigationManager _navigationManager;
        private readonly GameplayTypeService.GameplayTypeServiceClient _selrorelGameplayTypeServiceClient;

        private readonly string BaseUrl = "https://cdn.example/storage/Cdn/GameplayType/";

        public GameplayService(IAuthenticatedHttpClient httpClient, ILocalStorage localStorage, IPrerenderService prerenderService, IAnonymousHttpClient anonymousHttpClient, GameplayTypeService.GameplayTypeServiceClient gameplayTypeServiceClient, NavigationManager navigationManager)
        {
            _authenticatedHttpClient = httpClient;
            _localStorage = localStorage;
            _prerenderService = prerenderService;
            _anonymousHttpClient = anonymousHttpClient;
            _gameplayTypeServiceClient = gameplayTypeServiceClient;
            _navigationManager = navigationManager;
            // This second channel is fixed to one host and is used only when the current page URI
            // passes IsSelroRel, so those pages read formats from that host instead of the
            // injected client's.
            var selrorelGrpcChannel = GrpcChannel.ForAddress("https://duelsite.example/", new GrpcChannelOptions { HttpHandler = new GrpcWebHandler(new HttpClientHandler()) });
            _selrorelGameplayTypeServiceClient = new GameplayTypeServiceClient(selrorelGrpcChannel);
        }

        /// <summary>
        /// Posts the format as JSON; the response is awaited but its status is not read, so the
        /// caller gets no success or failure result.
        /// </summary>
        public async Task AddGameplay(GameplayType game)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            // GetLeftPart(UriPartial.Authority) keeps only scheme, host and port and drops path
            // and query, so the relative api path resolves from the site root of _currentUrl.
            if (client.BaseAddress is null)
            {
                var currentUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currentUri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Gameplay/AddGameplay", game);
        }

        public async Task EditGameplay(GameplayType game)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress is null)
            {
                var currentUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currentUri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Gameplay/EditGameplay", game);
        }

        /// <summary>
        /// Deletion is also a POST carrying the whole format object rather than an id.
        /// </summary>
        public async Task DeleteGameplay(GameplayType game)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress is null)
            {
                var currentUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currentUri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Gameplay/DeleteGameplay", game);
        }

        /// <summary>
        /// Unlike the read methods below, this one never checks prerender state, the URI or the
        /// cache, and always uses the authenticated client.
        /// </summary>
        public async Task<List<GameplayType>> GetAllGamePlay()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<GameplayType> returnValue = new();
            if (client.BaseAddress is null)
            {
                var currentUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currentUri.GetLeftPart(UriPartial.Authority));
            }
            var resultReturn = await client.GetFromJsonAsync<List<GameplayType>>("api/Gameplay/GetAllGamePlay");
            // OrderBy sorts ascending by SortOrder and is stable, so formats with equal SortOrder
            // keep the order in which the endpoint returned them.
            return resultReturn.OrderBy(c => c.SortOrder).ToList();
        }

        /// <summary>
        /// During prerender this fetches over JSON with no caching. In the browser it serves the
        /// local storage copy unless that copy's stored time is at least two hours old.
        /// </summary>
        public async Task<GameplayTypeV2> GetSingleGameplay(string slug)
        {
            var returnValue = new GameplayTypeV2();
            if (_prerenderService.IsPrerendering())
            {
                // The prerender JSON endpoint returns the GameplayType shape, which is converted
                // here so that both branches return GameplayTypeV2.
                var resultReturn = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<GameplayType>("api/Gameplay/GetSingleGameplay/" + slug);
                returnValue = resultReturn.ConvertToV2();
            }
            else
            {
                var key = $"GetSingleGameplay-{slug}";
                var hour = 2;
                var value = await _localStorage.GetItemTime(key, hour);
                // For example, a value stored at 10:00 and read at 11:30 gives 1.5 hours, which is
                // below 2, so the cached copy is used. Read at 12:00, it gives exactly 2, which
                // counts as expired and triggers a refetch.
                bool isTimerExpired = (DateTime.Now - value).TotalHours >= hour;
                if (isTimerExpired)
                {
                    // Both branches send the same Request and differ only in which channel answers
                    // it.
                    if (_navigationManager.Uri.IsSelroRel())
                    {
                        var request = new Request { Slug = slug };
                        var result = await _selrorelGameplayTypeServiceClient.GetSingleGameplayAsync(request);
                        returnValue = result.GameplayType;
                    }
                    else
                    {
                        var request = new Request { Slug = slug };
                        var result = await _gameplayTypeServiceClient.GetSingleGameplayAsync(request);
                        returnValue = result.GameplayType;
                    }
                    // Stores the fresh value with the same two-hour window, so later calls inside
                    // that window skip the network.
                    await _localStorage.SetItemWithTime(key, returnValue, hour);
                }
                else
                {
                    // A cached value that cannot be read back returns an empty GameplayTypeV2
                    // rather than throwing, and the entry is removed so the next call refetches it.
                    try
                    {
                        returnValue = await _localStorage.GetItem<GameplayTypeV2>(key).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        await _localStorage.RemoveItem(key, hour);
                        return returnValue;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Lists the formats meant for display, choosing the source the same way as
        /// GetSingleGameplay but with no local storage cache. ToList turns whichever IList the
        /// branch produced into a List.
        /// </summary>
        public async Task<List<GameplayTypeV2>> GetShowGamePlay()
        {
            IList<GameplayTypeV2> resultReturn;
            if (_prerenderService.IsPrerendering())
            {
                var fromJsonResult = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GameplayType>>("api/Gameplay/GetShowGamePlay").ConfigureAwait(false);
                resultReturn = fromJsonResult.ConvertToV2();
            }
            else
            if (_navigationManager.Uri.IsSelroRel())
            {
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                var result = await _selrorelGameplayTypeServiceClient.GetShowGameplayAsync(request);
                resultReturn = result.GameplayTypes;
            }
            else
            {
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                var result = await _gameplayTypeServiceClient.GetShowGameplayAsync(request);
                resultReturn = result.GameplayTypes;
            }
            return resultReturn.ToList();
        }

        /// <summary>
        /// Uses the same three-way source selection as GetShowGamePlay, against the feature-list
        /// endpoints.
        /// </summary>
        public async Task<List<GameplayTypeV2>> GetFeatureGamePlay()
        {
            IList<GameplayTypeV2> resultReturn;
            if (_prerenderService.IsPrerendering())
            {
                var fromJsonResult = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GameplayType>>("api/Gameplay/GetFeatureGamePlay");
                resultReturn = fromJsonResult.ConvertToV2();
            }
            else
            if (_navigationManager.Uri.IsSelroRel())
            {
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                var result = await _selrorelGameplayTypeServiceClient.GetFeatureGameplayAsync(request);
                resultReturn = result.GameplayTypes;
            }
            else
            {
                var request = new Google.Protobuf.WellKnownTypes.Empty();
                var result = await _gameplayTypeServiceClient.GetFeatureGameplayAsync(request);
                resultReturn = result.GameplayTypes;
            }
            return resultReturn.ToList();
        }
    }
}
