/*
 * Wraps the guide endpoints for the UI. Reads go through an anonymous HTTP client, a folder of
 * static JSON files, or a gRPC client. Writes and a few server-side reads go through an
 * authenticated HTTP client. Several reads check the prerender service and take a different path
 * while prerendering, and two of them keep their results in local storage for an hour, keyed by
 * method name and argument. Every call on the authenticated client first fills in a missing base
 * address from the "_currentUrl" environment variable. Fields are set once in the constructor, and
 * no other state is kept between calls.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Json;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.gRPCService;
using Grpc.Core;
using Google.Protobuf;
using System.Linq;
using Microsoft.Extensions.Options;
using ZENRETIA2.Shared.Extension;

namespace InterfaceService.Services
{
    public class GuideService : IGuideService
    {
        /// <summary>
        /// Sends the writes and the reads that go to the server API with the caller's credentials.
        /// Its client is created anew on each call.
        /// </summary>
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager NavigationManager;

        /// <summary>
        /// this is for Guide only
        /// </summary>
        private readonly string BaseUrl = "https://cdn.example/storage/Cdn/Guide/";
        /// <summary>
        /// Replaces BaseUrl when IsMetaDuelist reports true for the current navigation URI, for
        /// both single topics and details pages.
        /// </summary>
        private readonly string BaseMetaDuelistUrl = "https://cdn.example/storage/Cdn/English/Guide/";

        private readonly ILocalStorage _localStorage;
        private readonly IPrerenderService _prerenderService;
        /// <summary>
        /// Serves the public reads and the view counter.
        /// </summary>
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        /// <summary>
        /// Used only by GetGuidesForGameplay, and only outside prerendering.
        /// </summary>
        private readonly ZENRETIA2.Shared.gRPCService.GuideService.GuideServiceClient _guideServiceClient;
        /// <summary>
        /// All dependencies come from the caller, and each one is stored as given.
        /// </summary>
        public GuideService(
            IAuthenticatedHttpClient httpClient,
            NavigationManager navigationManager,

            ILocalStorage localStorage,
            IPrerenderService prerenderService,
            IAnonymousHttpClient anonymousHttpClient

            , ZENRETIA2.Shared.gRPCService.GuideService.GuideServiceClient guideServiceClient


            )
        {
            _authenticatedHttpClient = httpClient;
            NavigationManager = navigationManager;

            _localStorage = localStorage;
            _prerenderService = prerenderService;
            _anonymousHttpClient = anonymousHttpClient;
            _guideServiceClient = guideServiceClient;
        }

        public async Task<List<GuideTopic>> GetAttachedGuideTopicByGameplay(string slug)
        {
            var returnList = new List<GuideTopic>();
            // While prerendering, the list is fetched directly and local storage is neither read
            // nor written.
            if (_prerenderService.IsPrerendering())
            {

                returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>("api/Guide/GetAttachedGuideTopicByGameplay/" + slug);
            }
            else
            {
                string key = "GetAttachedGuideTopicByGameplay-" + slug;
                int hour = 1;
                // A cached entry is reused while less than an hour has passed since the stored
                // time. For example, stored at 10:00 and read at 10:40 gives 0.67 hours, so the
                // list comes from storage. Read at 11:05 gives 1.08 hours, so it is fetched again.
                var time = await _localStorage.GetItemTime(key, hour);
                if ((DateTime.Now - time).TotalHours >= (hour))
                {
                    returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>("api/Guide/GetAttachedGuideTopicByGameplay/" + slug);
                    // The fresh list is saved with its time so that the next call within the hour
                    // takes the storage branch.
                    await _localStorage.SetItemWithTime(key, returnList, hour);
                }
                else
                {
                    returnList = await _localStorage.GetItem<List<GuideTopic>>(key);
                }
            }
            return returnList;
        }

        public async Task<List<GuideTopic>> GetGuideTopicForGuidePageByGameplayId(int id)
        {
            var returnList = new List<GuideTopic>();
            if (_prerenderService.IsPrerendering())
            {
                returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>($"api/Guide/GetGuideTopicForGuidePageByGameplayId/{id}");
            }
            else
            {
                // Each id gets its own cache entry. For example, id 7 gives the key
                // "GetGuideTopicForGuidePageByGameplayId-7".
                string key = $"{nameof(GetGuideTopicForGuidePageByGameplayId)}-{id}";
                int hour = 1;
                var time = await _localStorage.GetItemTime(key, hour);
                if ((DateTime.Now - time).TotalHours >= (hour))
                {
                    returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>($"api/Guide/GetGuideTopicForGuidePageByGameplayId/{id}");
                    await _localStorage.SetItemWithTime(key, returnList, hour);
                }
                else
                {
                    returnList = await _localStorage.GetItem<List<GuideTopic>>(key);
                }
            }
            return returnList;
        }


        #region V2

        /// <summary>
        /// Reads a pre-built JSON file rather than calling the API. For example, id 42 resolves to
        /// "42.json" under the chosen guide folder. IsInclude plays no part in the request.
        /// </summary>
        public async Task<GuideTopic> GetSingleGuideTopicById(int id, bool IsInclude)
        {
            var guideTopic = new GuideTopic();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            // The folder depends only on the current navigation URI, so the same id can resolve to
            // two different files.
            var baseLink = NavigationManager.Uri.IsMetaDuelist() ? BaseMetaDuelistUrl : BaseUrl;
            guideTopic = await client.GetFromJsonAsync<GuideTopic>($"{baseLink}{id}.json");
            return guideTopic;
        }


        /// <summary>
        /// Fetches the topic from the server API. The bool is formatted by the interpolation, so id
        /// 5 with true requests "api/Guide/GetSingleGuideTopicById/5/True".
        /// </summary>
        public async Task<GuideTopic> GetSingleGuideTopicServerById(int id, bool IsInclude)
        {
            var guideTopic = new GuideTopic();
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress == null)
            {
                var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
            }

            if (_prerenderService.IsPrerendering())
            {
                // While prerendering, the request runs on the thread pool and this call waits on
                // it synchronously before continuing. Outside prerendering it is awaited normally.
                guideTopic = Task.Run(() =>
                _httpClient.GetFromJsonAsync<GuideTopic>($"api/Guide/GetSingleGuideTopicById/{id}/{IsInclude}")
                ).GetAwaiter().GetResult();
            }
            else
            {
                guideTopic = await _httpClient.GetFromJsonAsync<GuideTopic>($"api/Guide/GetSingleGuideTopicById/{id}/{IsInclude}");
            }

            return guideTopic;
        }
        #endregion

        public async Task<List<GuideTopic>> GetGuideByArchetypeGameplay(string Archetype, string Gameplay)
        {
            var returnList = new List<GuideTopic>();
            // Both values are appended to the path as given. For example, "A" and "B" request
            // "api/Guide/GetGuideByArchetypeGameplay/A/B".
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>("api/Guide/GetGuideByArchetypeGameplay/" + Archetype + "/" + Gameplay);
        }

        public async Task<List<GuideTopic>> GetGuideByDeckId(int DeckId)
        {
            var returnList = new List<GuideTopic>();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            // The same prerender split as in GetSingleGuideTopicServerById: a synchronous wait
            // while prerendering, an ordinary await otherwise.
            if (_prerenderService.IsPrerendering())
            {
                returnList = Task.Run(() =>
                client.GetFromJsonAsync<List<GuideTopic>>($"api/Guide/GetGuideByDeckId/{DeckId}")
                ).GetAwaiter().GetResult();
            }
            else
            {
                returnList = await client.GetFromJsonAsync<List<GuideTopic>>($"api/Guide/GetGuideByDeckId/{DeckId}");
            }

            return returnList;
        }

        /// <summary>
        /// Gets the details page from the authenticated API. GetGuideDetailsPageJSONByGuideTopicId
        /// reads the same model from a static file instead.
        /// </summary>
        public async Task<GuideDetailsModel> GetGuideDetailsPageByGuideTopicId(int id)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress == null)
            {
                var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
            }
            var returnValue = new GuideDetailsModel();



            return await _httpClient.GetFromJsonAsync<GuideDetailsModel>($"api/Guide/GetGuideDetailsPageByGuideTopicId/{id}");
        }

        public async Task<GuideDetailsModel> GetGuideDetailsPageJSONByGuideTopicId(int id)
        {
            var returnValue = new GuideDetailsModel();

            var client = _anonymousHttpClient.CreateAnonymousClient();
            // The details files sit in a "Details" subfolder of the chosen guide folder. For
            // example, id 3 reads "Details/3.json" there.
            if (NavigationManager.Uri.IsMetaDuelist())
            {
                var link = $"{BaseMetaDuelistUrl}Details/{id}.json";
                returnValue = await client.GetFromJsonAsync<GuideDetailsModel>(link);

            }
            else
            {
                var link = $"{BaseUrl}Details/{id}.json";
                returnValue = await client.GetFromJsonAsync<GuideDetailsModel>(link);
            }


            return returnValue;
        }


        /// <summary>
        /// IsInclude becomes "True" or "False" in the path. The result is returned straight from
        /// the request.
        /// </summary>
        public async Task<List<GuideTopic>> GetAllGuideTopic(bool IsInclude)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress is null)
            {
                var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));

            }
            var returnValue = new List<GuideTopic>();
            return await _httpClient.GetFromJsonAsync<List<GuideTopic>>($"api/Guide/GetAllGuideTopic/{IsInclude}");
        }



        /// <summary>
        /// The name goes into the path escaped, and an empty name produces a request to
        /// "api/Guide/GetSearchGuide/".
        /// </summary>
        public async Task<List<GuideTopic>> GetSearchGuide(string name)
        {
            var returnValue = new List<GuideTopic>();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<List<GuideTopic>>("api/Guide/GetSearchGuide/" + Uri.EscapeDataString(name));
        }

        /// <summary>
        /// Every exception, including a missing "_currentUrl", is caught and thrown again, so the
        /// caller can tell the post failed. The response status is not checked. The Edit, Delete,
        /// Guide and GuideCard writes below behave the same way.
        /// </summary>
        public async Task AddGuideTopic(GuideTopic GuideTopic)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideTopic>("api/Guide/AddGuideTopic", GuideTopic);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task EditGuideTopic(GuideTopic GuideTopic)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideTopic>("api/Guide/EditGuideTopic", GuideTopic);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task DeleteGuideTopic(GuideTopic GuideTopic)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideTopic>("api/Guide/DeleteGuideTopic", GuideTopic);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task AddGuide(Guide Guide)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<Guide>("api/Guide/AddGuide", Guide);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task EditGuide(Guide Guide)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<Guide>("api/Guide/EditGuide", Guide);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task DeleteGuide(Guide Guide)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<Guide>("api/Guide/DeleteGuide", Guide);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }

        /// <summary>
        /// Posts the whole Guide to the remove-image endpoint. Its exceptions are caught and
        /// rethrown in the same way as the other writes, and the response status is not checked.
        /// </summary>
        public async Task RemoveImage(Guide Guide)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<Guide>("api/Guide/RemoveImage", Guide);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }

        public async Task AddGuideCard(GuideCard GuideCard)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideCard>("api/Guide/AddGuideCard", GuideCard);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task EditGuideCard(GuideCard GuideCard)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideCard>("api/Guide/EditGuideCard", GuideCard);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }
        }
        public async Task DeleteGuideCard(GuideCard GuideCard)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (_httpClient.BaseAddress == null)
                {
                    var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
                }
                await _httpClient.PostAsJsonAsync<GuideCard>("api/Guide/DeleteGuideCard", GuideCard);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                throw;
            }

        }
        /// <summary>
        /// Nothing is caught here; network errors and a missing "_currentUrl" reach the caller,
        /// as above. The response status is still not checked.
        /// </summary>
        public async Task ReplaceSingleWord(ReplaceWordModel replaceWord)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            if (_httpClient.BaseAddress == null)
            {
                var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));
            }
            await _httpClient.PostAsJsonAsync<ReplaceWordModel>("api/Guide/ReplaceSingleWord", replaceWord);
        }

        /// <summary>
        /// The filter model goes in a POST body, and the response body is read as a list whatever
        /// the status code is. A body that is not a JSON list makes ReadFromJsonAsync throw.
        /// </summary>
        public async Task<List<GuideTopic>> GetGuideByUserId(GetPostModel GetPostModel)
        {
            var _httpClient = await _authenticatedHttpClient.CreateClient();
            var returnValue = new List<GuideTopic>();
            if (_httpClient.BaseAddress is null)
            {
                var url = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                _httpClient.BaseAddress = new Uri(url.GetLeftPart(UriPartial.Authority));

            }

            var response = await _httpClient.PostAsJsonAsync("api/Guide/GetGuideByUserId", GetPostModel);
            returnValue = await response.Content.ReadFromJsonAsync<List<GuideTopic>>();
            return returnValue;
        }

        /// <summary>
        /// Returns the V2 topic shape from either source, so callers see one type whether or not
        /// the page is prerendering.
        /// </summary>
        public async Task<List<GuideTopicV2>> GetGuidesForGameplay(string gameplay)
        {
            IList<GuideTopicV2> res;



            if (_prerenderService.IsPrerendering())
            {
                // While prerendering, the JSON endpoint is used and its GuideTopic list is
                // converted to the V2 type by ConvertToV2.
                var fromJsonResult = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<GuideTopic>>("api/Guide/GetGuidesForGameplay/" + gameplay)
                    .ConfigureAwait(false);

                res = fromJsonResult.ConvertToV2();
            }
            else
            {
                // Outside prerendering, the gRPC service is asked with the gameplay value as the
                // slug.
                var response = await _guideServiceClient.GetGuidesForGameplayAsync(new RequestGuide()
                {
                    Slug = gameplay
                });

                res = response.GuideTopics;
            }


            // Both branches produce an IList, and ToList turns it into the List the signature
            // requires.
            return res.ToList();


        }

        /// <summary>
        /// Records one view with a GET. The response is neither checked nor returned, so a failed
        /// status goes unnoticed, but a network error still throws.
        /// </summary>
        public async Task Add1View(int guideTopicId)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            await client.GetAsync($"api/Guide/Add1View/{guideTopicId}");
        }
    }
}
