/*
 * Turns card lookups and edits into calls on relative api/Card routes, and fetches deck card lists
 * over gRPC. Read-only lookups use a client from the anonymous factory. Token creation and edits
 * use the authenticated factory, and the edit methods fill in a missing base address from the
 * _currentUrl environment variable. Name lookups pass the name through NameUltilities.FixName and
 * append the result as the last path segment. Some methods catch every exception and return an
 * empty result, others let errors reach the caller, and one caches its result in local storage for
 * two hours.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Linq;
using System.Threading.Tasks;
using ZENRETIA2.Shared;
using Microsoft.AspNetCore.Components;
using static System.Net.WebRequestMethods;
using ZENRETIA2.Shared.gRPCService.V4;
using ZENRETIA2.Shared.Extension;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using System.Net.Http;
using ZENRETIA2.Shared.gRPCService.V3;

namespace InterfaceService.Services
{
    public  class CardService : ICardService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager _navigationManager;
        private readonly IPrerenderService _prerenderService;
        private readonly ILocalStorage _localStorage;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        private readonly CardServiceV4.CardServiceV4Client _cardServiceClientV4;
        /// <summary>
        /// Second gRPC client, built in the constructor on its own channel with a fixed address
        /// rather than injected; only GetListCardByDeckId uses it.
        /// </summary>
        private readonly CardServiceV4.CardServiceV4Client _selrorelCardServiceClientV4;
        public CardService(IAuthenticatedHttpClient httpClient, NavigationManager navigationManager, IPrerenderService prerenderService,
            ILocalStorage localStorage, IAnonymousHttpClient anonymousHttpClient,
            CardServiceV4.CardServiceV4Client cardServiceClientV4)
        {
            _authenticatedHttpClient = httpClient;
            _navigationManager = navigationManager;
            _prerenderService = prerenderService;
            _localStorage = localStorage;
            _anonymousHttpClient = anonymousHttpClient;
            _cardServiceClientV4 = cardServiceClientV4;
            // Each CardService instance creates its own channel; GrpcWebHandler wraps a plain
            // HttpClientHandler, so calls on this channel use gRPC-Web framing instead of native
            // HTTP/2 gRPC.
            var channel = GrpcChannel.ForAddress("https://cardmirror.example/", new GrpcChannelOptions
            {
                HttpHandler = new GrpcWebHandler(new HttpClientHandler())
            });
            _selrorelCardServiceClientV4 = new CardServiceV4.CardServiceV4Client(channel);
        }
        /// <summary>
        /// Normalises the name with FixName, then GETs the list; GetFromJsonAsync throws on a
        /// non-success status and returns null for a JSON null body, and neither case is caught
        /// here.
        /// </summary>
        public async Task<List<Card>> GetCheckCard(string name)
        {
            var returnCard = new List<Card>();
            name = NameUltilities.FixName(name);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<List<Card>>("api/Card/GetCheckCard/" + name);
            
        }
        /// <summary>
        /// Same pattern as GetCheckCard against the GetSearchCard route, so errors propagate to the
        /// caller.
        /// </summary>
        public async Task<List<Card>> GetSearchCard(string name)
        {
            var returnCard = new List<Card>();
            name = NameUltilities.FixName(name);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<List<Card>>("api/Card/GetSearchCard/" + name);
        }
        /// <summary>
        /// Rush-format counterpart of GetSearchCard; only the route differs.
        /// </summary>
        public async Task<List<Card>> GetSearchRushCard(string name)
        {
            var returnCard = new List<Card>();
            name = NameUltilities.FixName(name);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<List<Card>>("api/Card/GetSearchRushCard/" + name);
        }
        /// <summary>
        /// The archetype goes through the same FixName normalisation as card names before becoming
        /// the path segment.
        /// </summary>
        public async Task<List<Card>> GetArchetypeCard(string archetype)
        {
            var returnCard = new List<Card>();
            archetype = NameUltilities.FixName(archetype);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<List<Card>>("api/Card/GetArchetypeCard/" + archetype);
        }
        /// <summary>
        /// Returns one card or throws; a missing card is whatever the server sends, possibly a null
        /// result if the body is JSON null.
        /// </summary>
        public async Task<Card> GetSingleCard(string name)
        {
            var card = new Card();
            name = NameUltilities.FixName(name);
            var http = _anonymousHttpClient.CreateAnonymousClient();
                return await http.GetFromJsonAsync<Card>("api/Card/GetSingleCard/" + name);
        }
        public async Task<Card> GetSingleRushCard(string name)
        {
            var card = new Card();
            name = NameUltilities.FixName(name);
            var http = _anonymousHttpClient.CreateAnonymousClient();
            return await http.GetFromJsonAsync<Card>("api/Card/GetSingleRushCard/" + name);
        }
        /// <summary>
        /// The id is interpolated directly with no normalisation, so id 4007 requests
        /// api/Card/GetSingleCardByCardId/4007.
        /// </summary>
        public async Task<Card> GetSingleCardByCardId(int CardId)
        {
            var card = new Card();
            var http = _anonymousHttpClient.CreateAnonymousClient();
            return await http.GetFromJsonAsync<Card>($"api/Card/GetSingleCardByCardId/{CardId}");
        }
        public async Task<Card> GetSingleRushCardByCardId(int CardId)
        {
            var card = new Card();
            var http = _anonymousHttpClient.CreateAnonymousClient();
            return await http.GetFromJsonAsync<Card>($"api/Card/GetSingleRushCardByCardId/{CardId}");
        }
        /// <summary>
        /// Returns the raw response body as a string. Unlike the edit methods, it does not fill in
        /// a missing BaseAddress, so the relative route only resolves if the authenticated factory
        /// already set one; otherwise HttpClient throws InvalidOperationException.
        /// </summary>
        public async Task<string> CreateToken()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            return await client.GetStringAsync("api/Card/CreateToken");
        }
        /// <summary>
        /// Fetches the combined detail model for a card page; exceptions are not caught.
        /// </summary>
        public async Task<CardDetailModel> GetCardDetailsPage(string name)
        {
            var cardmodel = new CardDetailModel();
            name = NameUltilities.FixName(name);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<CardDetailModel>("api/Card/GetCardDetails/" + name);
        }
        public async Task<CardDetailModel> GetRushCardDetailsPage(string name)
        {
            var cardmodel = new CardDetailModel();
            name = NameUltilities.FixName(name);
            var client = _anonymousHttpClient.CreateAnonymousClient();
            return await client.GetFromJsonAsync<CardDetailModel>("api/Card/GetRushCardDetails/" + name);
        }
        /// <summary>
        /// Uses a GET only for its side effect and discards the response; GetAsync does not throw
        /// on an error status, so only transport failures reach the caller.
        /// </summary>
        public async Task UpdateRushCardViewCountByOne(string name)
        {
            name = NameUltilities.FixName(name);
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            await httpClient.GetAsync("api/Card/UpdateRushCardViewCount/" + name);
        }
        /// <summary>
        /// The name is appended exactly as given, without the FixName step the other name routes
        /// apply.
        /// </summary>
        public async Task<List<Card>> GetBanList(string name)
        {
            var returnValue = new List<Card>();
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            return await httpClient.GetFromJsonAsync<List<Card>>("api/Card/GetBanList/" + name);
        }
        /// <summary>
        /// Fixed route with no parameter; the list built on the previous line is replaced by the
        /// response.
        /// </summary>
        public async Task<List<Card>> GetBanListDuelLinks()
        {
            var returnValue = new List<Card>();
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            returnValue = await httpClient.GetFromJsonAsync<List<Card>>("api/Card/GetBanListDuelLinks");
            return returnValue;
        }
        public async Task<List<Card>> GetBanListMasterDuel()
        {
            var returnValue = new List<Card>();
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            returnValue = await httpClient.GetFromJsonAsync<List<Card>>("api/Card/GetBanListMasterDuel");
            return returnValue;
        }
        /// <summary>
        /// Posts the replacement model. As in the other edit methods, a missing base address is
        /// first derived from _currentUrl.
        /// </summary>
        public async Task ReplaceSingleWord(ReplaceWordModel replaceWord)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                // If the variable is unset or not an absolute URI, the Uri constructor throws and
                // no request is sent.
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            // The response is not inspected; PostAsJsonAsync does not throw on an error status, so
            // a rejected edit goes unnoticed here.
            await client.PostAsJsonAsync("api/Card/ReplaceSingleWord", replaceWord);
        }
        /// <summary>
        /// Same base-address fallback and fire-and-forget post as ReplaceSingleWord, with a model
        /// carrying two words.
        /// </summary>
        public async Task ReplaceWordUsingEnglish(DoubleReplaceWordModel replaceWord)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/ReplaceWordUsingEnglish", replaceWord);
        }
        /// <summary>
        /// Builds the option list locally with no network call: five fixed entries. The first has
        /// an empty Value, and each other entry uses its Name as its Value.
        /// </summary>
        public  List<BanListInfo> GetDuelLinksBanList()
        {
            var list = new List<BanListInfo>();
            list.Add(new BanListInfo { Name = "Un-Limited", Value = string.Empty });
            list.Add(new BanListInfo { Name = "Banned", Value = "Banned" });
            list.Add(new BanListInfo { Name = "Limited-1", Value = "Limited-1" });
            list.Add(new BanListInfo { Name = "Limited-2", Value = "Limited-2" });
            list.Add(new BanListInfo { Name = "Limited-3", Value = "Limited-3" });
            return list;
        }
        /// <summary>
        /// Loads the data for the card management screen with the authenticated client.
        /// </summary>
        public async Task<ManageCardModel> GetManageCardModel()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            var returnValue = new ManageCardModel();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            // Failures inside the try return the freshly built empty ManageCardModel instead of
            // throwing. The base-address setup sits before the try, so a bad _currentUrl still
            // throws.
            try
            {
                returnValue = await client.GetFromJsonAsync<ManageCardModel>("api/Card/GetManageCardModel");
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }

            return returnValue;
        }
        /// <summary>
        /// Posts a new card; the response is discarded, like the other edit posts.
        /// </summary>
        public async Task AddNewCard(Card card)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/AddNewCard", card);
        }
        /// <summary>
        /// Rush-format counterpart of AddNewCard, differing only in route.
        /// </summary>
        public async Task AddNewRushCard(Card card)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/AddNewRushCard", card);
        }
        /// <summary>
        /// Sends the whole card to the update route; which fields identify the card is decided by
        /// the server.
        /// </summary>
        public async Task UpdateCard(Card card)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/UpdateCard", card);
        }
        public async Task UpdateRushCard(Card card)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/UpdateRushCard", card);
        }
        /// <summary>
        /// Posts a user suggestion through the authenticated client with the same base-address
        /// fallback.
        /// </summary>
        public async Task AddNewCardSuggestion(CardSuggestion cardCardSuggestion)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri _uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(_uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Card/AddNewCardSuggestion", cardCardSuggestion);
        }
        /// <summary>
        /// Any exception, including a non-success status or bad JSON, leaves the initial empty
        /// list, so callers cannot tell a failure from a box with no cards.
        /// </summary>
        public async Task<List<Card>> GetCardByBoxId(int Id)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                returnList = await client.GetFromJsonAsync<List<Card>>("api/Card/GetCardByBoxId/" + Id.ToString());
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Returns a list sized by NumberOfCard, using a two-hour local-storage cache outside
        /// prerendering.
        /// </summary>
        public async Task<List<Card>> GetNumberOfCard(int NumberOfCard)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                // While prerendering, the call goes straight to the API and local storage is never
                // touched.
                if (_prerenderService.IsPrerendering())
                {
                    returnList = await client.GetFromJsonAsync<List<Card>>($"api/Card/GetNumberOfCard/{NumberOfCard}");
                }
                else
                {
                    // The cache key is per count, e.g. a count of 20 gives "GetNumberOfCard-20",
                    // so different sizes never share an entry.
                    var key = $"{nameof(GetNumberOfCard)}-{NumberOfCard}";
                    var hour = 2;
                    var checkedTime = await _localStorage.GetItemTime(key, hour);
                    // With hour = 2, a stored time 1.5 hours ago reads from storage, while 2 or
                    // more hours ago triggers a fresh fetch.
                    if ((DateTime.Now - checkedTime).TotalHours >= hour)
                    {
                        returnList = await client.GetFromJsonAsync<List<Card>>($"api/Card/GetNumberOfCard/{NumberOfCard}");
                        // Stores the fetched list with a new time so the next two hours are served
                        // from storage; if the fetch throws, nothing is stored.
                        await _localStorage.SetItemWithTime(key, returnList, hour);
                    }
                    else
                    {
                        // The list comes straight from storage; whatever GetItem returns for this
                        // key is passed to the caller as is.
                        returnList = await _localStorage.GetItem<List<Card>>(key);
                    }
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Uncached Rush counterpart; any failure yields an empty list.
        /// </summary>
        public async Task<List<Card>> GetNumberOfRushCard(int NumberOfCard)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                returnList = await client.GetFromJsonAsync<List<Card>>($"api/Card/GetNumberOfRushCard/{NumberOfCard}");
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Posts the id list as the JSON body and reads a card list back.
        /// </summary>
        public async Task<List<Card>> GetCardByCardIdList(List<int> CardIdList)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                // A null input skips the request and returns an empty list; an empty but non-null
                // list is still posted.
                if (CardIdList != null)
                {
                    var result = await client.PostAsJsonAsync("api/Card/GetCardByCardIdList", CardIdList);
                    // The body is read whatever the status code; an error body that fails to parse
                    // throws and is caught, leaving the empty list.
                    returnList = await result.Content.ReadFromJsonAsync<List<Card>>();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Rush-format version of GetCardByCardIdList with the same null handling and error
        /// fallback.
        /// </summary>
        public async Task<List<Card>> GetRushCardByCardIdList(List<int> CardIdList)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                if (CardIdList != null)
                {
                    var result = await client.PostAsJsonAsync("api/Card/GetRushCardByCardIdList", CardIdList);
                    returnList = await result.Content.ReadFromJsonAsync<List<Card>>();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Same post-and-read flow as GetCardByCardIdList, keyed by names; the names are sent as
        /// given, without FixName.
        /// </summary>
        public async Task<List<Card>> GetCardByCardNameList(List<string> CardNameList)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                if (CardNameList != null)
                {
                    var result = await client.PostAsJsonAsync("api/Card/GetCardByCardNameList", CardNameList);
                    returnList = await result.Content.ReadFromJsonAsync<List<Card>>();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Rush-format version of GetCardByCardNameList.
        /// </summary>
        public async Task<List<Card>> GetRushCardByCardNameList(List<string> CardNameList)
        {
            var client = _anonymousHttpClient.CreateAnonymousClient();
            var returnList = new List<Card>();
            try
            {
                if (CardNameList != null)
                {
                    var result = await client.PostAsJsonAsync("api/Card/GetRushCardByCardNameList", CardNameList);
                    returnList = await result.Content.ReadFromJsonAsync<List<Card>>();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Message;
            }
            return returnList;
        }
        /// <summary>
        /// Loads a deck's cards over HTTP while prerendering and over gRPC otherwise.
        /// </summary>
        public async Task<List<Card>> GetListCardByDeckId(int Id)
        {
            HttpClient client;
            var cardList = new List<Card>();
            try
            {
                if (_prerenderService.IsPrerendering())
                {
                    client = _anonymousHttpClient.CreateAnonymousClient();
                    // Task.Run with GetResult blocks this thread until the HTTP call completes,
                    // rather than awaiting it as the other branch does.
                    cardList = Task.Run(() => client.GetFromJsonAsync<List<Card>>($"api/Card/GetListCardByDeckId/{Id}")).GetAwaiter().GetResult();
                }
                else
                {
                    // Hosts recognised by IsSelroRel use the client bound to the fixed gRPC-Web
                    // address. All other hosts use the injected client. Both results go through
                    // ConvertToV1, so callers always get the same Card type.
                    if (_navigationManager.Uri.IsSelroRel()) cardList = (await _selrorelCardServiceClientV4.GetListCardByDeckIdAsync(new RequestCardDeckV4 { DeckId = Id })).Cards.ToList().ConvertToV1();
                    else cardList = (await _cardServiceClientV4.GetListCardByDeckIdAsync(new RequestCardDeckV4 { DeckId = Id })).Cards.ToList().ConvertToV1();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other list methods, a failure here returns null rather than an empty
                // list, so callers must check for null.
                return null;
            }
            return cardList;
        }
    }
  }
