/*
 * Wraps the BanlistHistory API. Create, edit and delete calls post JSON through the authenticated
 * client and let any exception reach the caller. Reads catch every exception and signal failure
 * with null, or with an empty CardBanlistModel for GetBanlistRecord, so callers must test for
 * that. Public banlist reads use the anonymous client, while the full list, single records and the
 * no-cache read use the authenticated one. Two reads, while IsPrerendering() is true, run the
 * request on the thread pool and block until it finishes instead of awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class BanlistHistoryService : IBanlistHistoryService
    {
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly IPrerenderService _prerenderService;

        public BanlistHistoryService(IAnonymousHttpClient anonymousHttpClient, IAuthenticatedHttpClient authenticatedHttpClient, IPrerenderService prerenderService)
        {
            _anonymousHttpClient = anonymousHttpClient;
            _authenticatedHttpClient = authenticatedHttpClient;
            _prerenderService = prerenderService;

        }

        /// <summary>
        /// The response is discarded, so the caller learns only of exceptions thrown while creating
        /// the client or sending the request.
        /// </summary>
        public async Task AddBanlistHistory(List<BanlistHistory> banlistHistory)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            await client.PostAsJsonAsync($"api/BanlistHistory/AddBanlistHistory", banlistHistory);
        }
        public async Task DeleteBanlistHistory(BanlistHistoryRequest BanlistHistoryRequest)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            await client.PostAsJsonAsync($"api/BanlistHistory/DeleteBanlistHistory", BanlistHistoryRequest);
        }
        public async Task EditBanlistHistory(List<BanlistHistory> banlistHistory)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            await client.PostAsJsonAsync($"api/BanlistHistory/EditBanlistHistory", banlistHistory);
        }
        public async Task CreateBanlist(BanlistHistoryRequest BanlistHistoryRequest)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            await client.PostAsJsonAsync($"api/BanlistHistory/CreateBanlist", BanlistHistoryRequest);
        }
        public async Task DeleteBanlist(BanlistHistoryRequest BanlistHistoryRequest)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            await client.PostAsJsonAsync($"api/BanlistHistory/DeleteBanlist", BanlistHistoryRequest);
        }
        /// <summary>
        /// On failure this returns an empty model rather than null, unlike the other reads in this
        /// class.
        /// </summary>
        public async Task<CardBanlistModel> GetBanlistRecord(int changeLogId)
        {
            try
            {
                var client = await _authenticatedHttpClient.CreateClient();
                return await client.GetFromJsonAsync<CardBanlistModel>($"api/BanlistHistory/GetBanlistRecord/{changeLogId}");
            }
            catch (Exception ex)
            {
                return new CardBanlistModel()
                {

                };
            }
        }
        /// <summary>
        /// A failed request returns null, while a successful request for an empty list returns an
        /// empty list, so the two outcomes can be told apart.
        /// </summary>
        public async Task<List<BanlistHistory>> GetAllBanlist()
        {
            var returnValue = new List<BanlistHistory>();
            try
            {
                var client = await _authenticatedHttpClient.CreateClient();
                returnValue = await client.GetFromJsonAsync<List<BanlistHistory>>($"api/BanlistHistory/GetAllBanlist");
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;
        }
        public async Task<List<BanlistHistory>> GetBanlist(BanlistHistoryRequest banlistHistoryRequest)
        {
            var returnValue = new List<BanlistHistory>();
            try
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                var response = await client.PostAsJsonAsync($"api/BanlistHistory/GetBanlist", banlistHistoryRequest);
                // A non-2xx status throws here, so a 404 or 500 reaches the catch and returns null
                // instead of trying to read an error body as JSON.
                response.EnsureSuccessStatusCode();
                returnValue = await response.Content.ReadFromJsonAsync<List<BanlistHistory>>();
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;

        }
        /// <summary>
        /// Same shape as GetBanlist, but sent through the authenticated client to the no-cache
        /// endpoint.
        /// </summary>
        public async Task<List<BanlistHistory>> GetBanlistNocache(BanlistHistoryRequest banlistHistoryRequest)
        {
            var returnValue = new List<BanlistHistory>();
            try
            {
                var client = await _authenticatedHttpClient.CreateClient();
                var response = await client.PostAsJsonAsync($"api/BanlistHistory/GetBanlistNocache", banlistHistoryRequest);
                response.EnsureSuccessStatusCode();
                returnValue = await response.Content.ReadFromJsonAsync<List<BanlistHistory>>();
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;

        }
        /// <summary>
        /// Posts the request and reads back the shorter ShortBanlist form, returning null on any
        /// failure.
        /// </summary>
        public async Task<List<ShortBanlist>> GetShortBanlist(BanlistHistoryRequest banlistHistoryRequest)
        {
            var returnValue = new List<ShortBanlist>();
            try
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                var response = await client.PostAsJsonAsync($"api/BanlistHistory/GetShortBanlist", banlistHistoryRequest);
                response.EnsureSuccessStatusCode();
                returnValue = await response.Content.ReadFromJsonAsync<List<ShortBanlist>>();
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;

        }
        public async Task<List<ShortBanlist>> GetShortBanlistById(int Id)
        {
            var returnValue = new List<ShortBanlist>();
            try
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                if (_prerenderService.IsPrerendering())
                {
                    // The request runs on a thread-pool thread while this thread waits on
                    // GetResult, so the method finishes synchronously during prerendering.
                    // GetResult rethrows the original exception, which the catch below still turns
                    // into null.
                    returnValue = Task.Run(() => client.GetFromJsonAsync<List<ShortBanlist>>($"api/BanlistHistory/GetShortBanlistById/{Id}")).GetAwaiter().GetResult();
                }
                else
                {
                    returnValue = await client.GetFromJsonAsync<List<ShortBanlist>>($"api/BanlistHistory/GetShortBanlistById/{Id}");
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;

        }
        public async Task<List<BanlistHistory>> GetBanlistById(int Id)
        {
            var returnValue = new List<BanlistHistory>();
            try
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                returnValue = await client.GetFromJsonAsync<List<BanlistHistory>>($"api/BanlistHistory/GetBanlistById/{Id}");
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;

        }
        /// <summary>
        /// The gameplay string is placed into the path as given, and the prerender branch blocks in
        /// the same way as GetShortBanlistById.
        /// </summary>
        public async Task<List<SelectDropDown>> GetBanlistLogs(string gameplay)
        {
            var returnValue = new List<SelectDropDown>();
            try
            {
                var client = _anonymousHttpClient.CreateAnonymousClient();
                if (_prerenderService.IsPrerendering())
                {
                    returnValue = Task.Run(() => client.GetFromJsonAsync<List<SelectDropDown>>($"api/BanlistHistory/GetBanlistLogs/{gameplay}")).GetAwaiter().GetResult();
                }
                else
                {
                    returnValue = await client.GetFromJsonAsync<List<SelectDropDown>>($"api/BanlistHistory/GetBanlistLogs/{gameplay}");
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return returnValue;
        }
    }
}
