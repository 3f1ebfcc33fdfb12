/*
 * Fetches deck archetypes through plain JSON HTTP and through gRPC-Web. During prerendering, reads
 * go through the anonymous HTTP client. Outside prerendering, list reads are cached in
 * ILocalStorage under a key made from the method name and argument, with an expiry window in
 * hours. Single-archetype reads go to gRPC, using the channel built in the constructor when the
 * current URI matches IsSelroRel(), and convert the reply with ConvertToV1. Full lists and the
 * add/edit/delete writes use the authenticated client, which first takes a base address from
 * _currentUrl when it has none.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using Grpc.Core;
using ZENRETIA2.Shared.gRPCService;
using Grpc.Net.Client.Web;
using static ZENRETIA2.Shared.gRPCService.DeckArchetypeService;
using Grpc.Net.Client;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using static ZENRETIA2.Shared.gRPCService.V3.DeckArchetypeServiceV3;

namespace InterfaceService.Services
{
    public class ArchetypeService : IArchetypeService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager _navigationManager;
        private readonly IJSRuntime _jSRuntime;
        private readonly IPrerenderService _prerenderService;
        private readonly ILocalStorage _localStorage;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        private readonly DeckArchetypeServiceClient _deckArchetypeServiceClient;
        /// <summary>
        /// Slug lists are static JSON files in this folder, fetched as BaseUrl + slug + ".json".
        /// The trailing slash is what separates folder and file name in that concatenation.
        /// </summary>
        private readonly string BaseUrl = "https://dradanexcdn.azureedge.net/storage/Cdn/TopDeck/";
        private readonly DeckArchetypeServiceV3Client _deckArchetypeServiceClientV3;
        private readonly DeckArchetypeServiceClient _selrorelDeckArchetypeServiceClient;
        private readonly DeckArchetypeServiceV3Client _selrorelDeckArchetypeServiceClientV3;

        /// <summary>
        /// The injected gRPC clients serve ordinary pages, while the two selrorel clients are
        /// created here per service instance.
        /// </summary>
        public ArchetypeService(
            IAuthenticatedHttpClient httpClient,
            NavigationManager navigationManager, IJSRuntime jSRuntime, IPrerenderService prerenderService,
            ILocalStorage localStorage, IAnonymousHttpClient anonymousHttpClient, 
            DeckArchetypeServiceClient deckArchetypeServiceClient, 
            DeckArchetypeServiceV3Client deckArchetypeServiceClientV3)
        {
            _authenticatedHttpClient = httpClient;
            _navigationManager = navigationManager;
            _jSRuntime = jSRuntime;
            _prerenderService = prerenderService;
            _localStorage = localStorage;
            _anonymousHttpClient = anonymousHttpClient;
            _deckArchetypeServiceClient = deckArchetypeServiceClient;
            _deckArchetypeServiceClientV3 = deckArchetypeServiceClientV3;
            // A separate gRPC-Web channel to the selrorel host is built here so those pages reach
            // their own server instead of the injected clients' address.
            var httpHandler = new GrpcWebHandler(new HttpClientHandler());
            // Both selrorel clients share this one channel, so they use the same handler and host.
            var channel1 = GrpcChannel.ForAddress("https://selrorel.com/", new GrpcChannelOptions { HttpHandler = httpHandler });
            _selrorelDeckArchetypeServiceClientV3 = new DeckArchetypeServiceV3Client(channel1);
            _selrorelDeckArchetypeServiceClient = new DeckArchetypeServiceClient(channel1);
        }
        /// <summary>
        /// Reads a gameplay's archetype list, cached for 24 hours outside prerendering and fetched
        /// directly while prerendering.
        /// </summary>
        public async Task<List<DeckArchetype>> GetArchetypeByGameplayId(int id)
        {
            List<DeckArchetype> returnValue = new List<DeckArchetype>();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<DeckArchetype>>($"api/Archetype/GetAllArchetypeByGameplayId/{id}");
            }
            else
            {
                // For id 7 the key is "GetArchetypeByGameplayId-7", so each gameplay id is cached
                // separately.
                var key = $"{nameof(GetArchetypeByGameplayId)}-{id}";
                var hour = 24;

                var storeTime = await _localStorage.GetItemTime(key,hour);
                // A stored time 25 hours old gives TotalHours 25, which is at least 24, so the
                // list is refetched and stored again with a new time. A stored time 3 hours old
                // reads the cached copy instead.
                if ((DateTime.Now - storeTime).TotalHours >= hour)
                {
                    returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<DeckArchetype>>($"api/Archetype/GetAllArchetypeByGameplayId/{id}");
                    await _localStorage.SetItemWithTime(key, returnValue, hour);
                }
                else
                {
                    // Returns whatever GetItem yields for the key, with no further check of its
                    // contents.
                    returnValue = await _localStorage.GetItem<List<DeckArchetype>>(key);
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Every exception, including a failed request or bad JSON, is swallowed here, so the
        /// caller gets an empty list rather than an error.
        /// </summary>
        public async Task<List<DeckArchetype>> GetAllArchetypeByGameplayId(int id)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<DeckArchetype> returnValue = new List<DeckArchetype>();
            try
            {

                returnValue = await client.GetFromJsonAsync<List<DeckArchetype>>($"api/Archetype/GetAllArchetypeNoByGameplayId/{id}");
            }
            catch (Exception)
            {

            }
            return returnValue;
        }
        /// <summary>
        /// Same cache pattern as GetArchetypeByGameplayId, but with a 2-hour window and a key of
        /// "GetAllArchetypeByGameplaySlug-" followed by the raw slug.
        /// </summary>
        public async Task<List<DeckArchetype>> GetAllArchetypeByGameplaySlug(string slug)
        {
            List<DeckArchetype> returnList = new List<DeckArchetype>();
            if (_prerenderService.IsPrerendering())
            {
                // BaseUrl is absolute, so the anonymous client's base address plays no part in
                // this request.
                returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<DeckArchetype>>(BaseUrl + slug + ".json");
            }
            else
            {
                var key = $"{nameof(GetAllArchetypeByGameplaySlug)}-" + slug;
                var hour = 2;
                var storeTime = await _localStorage.GetItemTime(key,hour);
                if ((DateTime.Now - storeTime).TotalHours >= hour)
                {
                    returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<DeckArchetype>>(BaseUrl + slug + ".json");
                    await _localStorage.SetItemWithTime(key, returnList, hour);
                }
                else
                {
                    returnList = await _localStorage.GetItem<List<DeckArchetype>>(key);
                }
            }
            return returnList;
        }
        /// <summary>
        /// Prerendering uses the HTTP endpoint. Otherwise the call uses gRPC, on the selrorel
        /// channel when the current URI matches IsSelroRel() and on the injected client for every
        /// other page.
        /// </summary>
        public async Task<DeckArchetype> GetArchetypeByGameplayIdAndName(int id, string name)
        {
            DeckArchetype returnValue = new DeckArchetype();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<DeckArchetype>($"api/Archetype/GetArchetypeByGameplayIdAndName/{id}/{name}");
            }
            else if (_navigationManager.Uri.IsSelroRel())
            {
                // The V1 request carries the numeric gameplay id, while
                // GetArchetypeByGameplayAndName below sends a gameplay name in the V3 request.
                var response = await _selrorelDeckArchetypeServiceClient.GetArchetypeByGameplayIdAndNameAsync(new ZENRETIA2.Shared.gRPCService.RequestArchetype() { Name = name, GamePlayTypeId = id });
                // ConvertToV1 maps the gRPC message onto the DeckArchetype shape that the HTTP
                // branch returns, so every branch hands callers the same type.
                returnValue = response.Archetype.ConvertToV1();
            }
            else
            {
                var response = await _deckArchetypeServiceClient.GetArchetypeByGameplayIdAndNameAsync(new ZENRETIA2.Shared.gRPCService.RequestArchetype() { Name = name, GamePlayTypeId = id });
                returnValue = response.Archetype.ConvertToV1();
            }
            return returnValue;
        }
        /// <summary>
        /// Same three-way choice as GetArchetypeByGameplayIdAndName, keyed by gameplay name and
        /// using the V3 gRPC clients. The anonymous client is built up front but only used in the
        /// prerender branch.
        /// </summary>
        public async Task<DeckArchetype> GetArchetypeByGameplayAndName(string game, string name)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            DeckArchetype returnValue = new DeckArchetype();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await client.GetFromJsonAsync<DeckArchetype>($"api/Archetype/GetArchetypeByGameplayAndName/{game}/{name}");
            }
            else if (_navigationManager.Uri.IsSelroRel())
            {
                var response = await _selrorelDeckArchetypeServiceClientV3.GetArchetypeByGameplayAndNameAsync(new ZENRETIA2.Shared.gRPCService.V3.RequestArchetypeV3() { Name = name, Gameplay = game });
                returnValue = response.Archetype.ConvertToV1();
            }
            else
            {
                var response = await _deckArchetypeServiceClientV3.GetArchetypeByGameplayAndNameAsync(new ZENRETIA2.Shared.gRPCService.V3.RequestArchetypeV3() { Name = name, Gameplay = game });
                returnValue = response.Archetype.ConvertToV1();
            }
            return returnValue;
        }
        public async Task<DeckArchetype> GetArchetypeByName(string name)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            var model = new DeckArchetype();
            // Hyphens are removed and the text lowercased before the lookup, so "Blue-Eyes" is
            // requested as "blueeyes".
            name = name.Replace("-", string.Empty).ToLower();
            // Shared fallback for the authenticated calls below: with no configured base address,
            // the scheme, host and port of _currentUrl are used.
            if (client.BaseAddress == null)
            {
                var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
            }

            return await client.GetFromJsonAsync<DeckArchetype>($"api/Archetype/GetArchetypeByName/{name}");
        }
        /// <summary>
        /// Always goes through the anonymous client, with neither caching nor a prerender branch.
        /// </summary>
        public async Task<BreakDownPageModel> GetBreakDownPageByArchetypeId(int archetypeId)
        {
            var model = new BreakDownPageModel();
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<BreakDownPageModel>($"api/Archetype/GetBreakDownPageByArchetypeId/{archetypeId}");
        }
        /// <summary>
        /// IsInclude is formatted into the path with bool.ToString, so the segment is "True" or
        /// "False".
        /// </summary>
        public async Task<List<DeckArchetype>> GetAllArchetypeNotSpecial(bool IsInclude)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            var deckArchetypes = new List<DeckArchetype>();

            if (client.BaseAddress == null)
            {
                var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
            }

            return await client.GetFromJsonAsync<List<DeckArchetype>>($"api/Archetype/GetAllArchetypeNotSpecial/{IsInclude}");
        }
        /// <summary>
        /// Same request shape as GetAllArchetypeNotSpecial, aimed at the endpoint that includes
        /// special archetypes.
        /// </summary>
        public async Task<List<DeckArchetype>> GetAllArchetype(bool IsInclude)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            var deckArchetypes = new List<DeckArchetype>();

            if (client.BaseAddress == null)
            {
                var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
            }

            return await client.GetFromJsonAsync<List<DeckArchetype>>($"api/Archetype/GetAllArchetype/{IsInclude}");
        }
        /// <summary>
        /// The response is not inspected. Only exceptions from setting the address or sending the
        /// request reach the catch.
        /// </summary>
        public async Task AddDeckArchetype(DeckArchetype DeckArchetype)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Archetype/AddDeckArchetype", DeckArchetype);

            }
            catch (Exception EX)
            {
                var message = EX.Message;
                // A bare throw rethrows with the original stack trace, so the caller sees the same
                // exception unchanged.
                throw;
            }
        }
        public async Task EditDeckArchetype(DeckArchetype DeckArchetype)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Archetype/EditDeckArchetype", DeckArchetype);

            }
            catch (Exception EX)
            {
                var message = EX.Message;
                throw;
            }
        }
        /// <summary>
        /// Deletion posts the whole DeckArchetype as JSON rather than sending an HTTP DELETE.
        /// </summary>
        public async Task DeleteDeckArchetype(DeckArchetype DeckArchetype)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Archetype/DeleteDeckArchetype", DeckArchetype);

            }
            catch (Exception EX)
            {
                var message = EX.Message;
                throw;
            }
        }
        /// <summary>
        /// Uses the same base-address fallback as the other authenticated reads before requesting
        /// by slug.
        /// </summary>
        public async Task<DeckArchetype> GetNoArchetypeByGameplaySlug(string slug)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            var model = new DeckArchetype();
            if (client.BaseAddress == null)
            {
                var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
            }

            return await client.GetFromJsonAsync<DeckArchetype>($"api/Archetype/GetNoArchetypeByGameplaySlug/{slug}");
        }
    }
}
