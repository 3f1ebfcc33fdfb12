/*
 * Wraps the deck HTTP API under api/Deck for the UI: each method builds a client from one of two
 * injected factories, sends one JSON request and maps the reply to decks, an id or raw bytes.
 * Edits, deletes and the tournament-tool calls, plus GetAllDeck, GetDeckByUserIdV2 and the reuse
 * lookup, use the authenticated client; the other calls use the anonymous one. Several methods
 * fill a missing base address from the _currentUrl environment variable before sending. The card,
 * skill, character, archetype, guide and tournament-statistics lookups ask the prerender service
 * whether a page is being prerendered and, if so, block on the request instead of awaiting it. A
 * per-gameplay deck list is also kept in browser local storage through JS interop, written by
 * SetLocalDeck and read back by GetLocalDeck.
 */
using Microsoft.JSInterop;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class DeckService : IDeckService
    {

        /// <summary>
        /// Used only by the local-storage methods, to call the page's SetLocalStorage and
        /// GetLocalStorage script functions.
        /// </summary>
        private readonly IJSRuntime _jSRuntime;
        /// <summary>
        /// Decides, on each call, whether a lookup blocks on its request and whether GetLocalDeck
        /// skips storage and returns an empty list.
        /// </summary>
        private readonly IPrerenderService _prerenderService;

        /// <summary>
        /// Factory for clients without user credentials; CreateAnonymousClient is called
        /// synchronously, while CreateClient on the authenticated factory must be awaited.
        /// </summary>
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;

        public DeckService(
            IJSRuntime jSRuntime,
            IPrerenderService prerenderService,
            IAnonymousHttpClient anonymousHttpClient,
            IAuthenticatedHttpClient authenticatedHttpClient
        )
        {
            _jSRuntime = jSRuntime;
            _prerenderService = prerenderService;
            _anonymousHttpClient = anonymousHttpClient;
            _authenticatedHttpClient = authenticatedHttpClient;
        }


        /// <summary>
        /// Posts the deck anonymously and returns the id read from a successful reply's JSON body;
        /// a non-success status returns 0 instead of throwing, so a 0 result stands for a rejected
        /// request. Any exception is rethrown as a plain Exception with the same message and the
        /// original as its inner exception.
        /// </summary>
        public async Task<int> AddDeck(Deck Deck)
        {
            var httpClient = _anonymousHttpClient.CreateAnonymousClient(); 
            var DeckId = 0;      
            try
            {

                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    // Keeps only the scheme, host and port of _currentUrl, so a value on port 5001
                    // with path /decks/7 gives the same scheme and host on port 5001 with no path,
                    // and the relative api route resolves against that. An unset variable makes
                    // the Uri constructor throw, which the catch below wraps.
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                // The route is relative, so it resolves against the base address set by the
                // factory or by the fallback above.
                var result = await httpClient.PostAsJsonAsync("api/Deck/AddDeck", Deck);

                if (result.IsSuccessStatusCode)
                {
                    DeckId = await result.Content.ReadFromJsonAsync<int>();
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return DeckId;
        }


        /// <summary>
        /// Same contract as AddDeck, id on success, 0 on a non-success status and a wrapped
        /// exception otherwise, but sent with the authenticated client.
        /// </summary>
        public async Task<int> AddDeckTournamentTool(TournamentDeck tournamentDeck)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            var DeckId = 0;
            try
            {

                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                var result = await httpClient.PostAsJsonAsync("api/Deck/AddDeckTournamentTool", tournamentDeck);

                if (result.IsSuccessStatusCode)
                {
                    DeckId = await result.Content.ReadFromJsonAsync<int>();
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return DeckId;
        }


        /// <summary>
        /// Unlike the add methods, a non-success status throws from EnsureSuccessStatusCode, and
        /// that HttpRequestException is wrapped by the catch like any other failure; nothing is
        /// returned on success.
        /// </summary>
        public async Task EditDeckTournamentTool(TournamentDeck tournamentDeck)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {

                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                var result = await httpClient.PostAsJsonAsync("api/Deck/EditDeckTournamentTool", tournamentDeck);

                result.EnsureSuccessStatusCode();

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Posts to the AddDeckBuilder route with the anonymous client as created, without the
        /// base-address fallback AddDeck applies; success yields the id read from the body, any
        /// other status yields 0.
        /// </summary>
        public async Task<int> AddDeckBuilder(Deck Deck)
        {
            var DeckId = 0;
            try
            {

                var result = await _anonymousHttpClient.CreateAnonymousClient()
                    .PostAsJsonAsync("api/Deck/AddDeckBuilder", Deck);

                if (result.IsSuccessStatusCode)
                {
                    DeckId = await result.Content.ReadFromJsonAsync<int>();
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return DeckId;
        }
        /// <summary>
        /// Deletes through the authenticated client by posting the whole deck as the payload;
        /// completes without a value on success.
        /// </summary>
        public async Task DeleteDeck(Deck Deck)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {

                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                // A rejected delete throws, wrapped by the catch below, as transport or setup
                // failures do.
                (await httpClient.PostAsJsonAsync("api/Deck/DeleteDeck", Deck)).EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Sends the whole deck as the edit payload through the authenticated client, with the same
        /// base-address fallback and error wrapping as DeleteDeck.
        /// </summary>
        public async Task EditDeck(Deck Deck)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            try
            {

                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                // A rejected edit throws, wrapped by the catch below.
                (await httpClient.PostAsJsonAsync("api/Deck/EditDeck", Deck)).EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Has no try block, so a failed base-address setup, a non-success status (GetFromJsonAsync
        /// throws HttpRequestException) or unreadable JSON reaches the caller unwrapped. The bool
        /// is formatted into the path as True or False.
        /// </summary>
        public async Task<List<Deck>> GetAllDeck(bool IsInclude)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            var Decks = new List<Deck>();
            if (httpClient.BaseAddress == null) //if null, then exception Thrown
            {
                Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
            }
            Decks = await httpClient.GetFromJsonAsync<List<Deck>>($"api/Deck/GetAllDeck/{IsInclude}");
            return Decks;
        }

        /// <summary>
        /// Any failure, including a non-success status or an unreadable body, returns null rather
        /// than throwing, so callers must check for null; the anonymous client is used without the
        /// base-address fallback.
        /// </summary>
        public async Task<Deck> GetDeckById(int id)
        {
            Deck Deck = new Deck();

            try
            {
                Deck = await _anonymousHttpClient.CreateAnonymousClient()
                    .GetFromJsonAsync<Deck>($"api/Deck/GetDeckById/{id}");
            }
            catch (Exception)
            {
                return null;
            }
            return Deck;
        }

        /// <summary>
        /// Any failure returns null, so null marks a failed request while a successful reply
        /// holding an empty array gives an empty list.
        /// </summary>
        public async Task<List<Deck>> GetDeckByUserIdV2(string userId)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            var Decks = new List<Deck>();
            try
            {
                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                Decks = await httpClient.GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByUserIdV2/" + userId);
            }
            catch (Exception ex)
            {
                return null;
            }
            return Decks;
        }

        /// <summary>
        /// Only the archetype passes through NameUltilities.FixName; gameplay goes into the path
        /// unchanged. Failures return null as in GetDeckById.
        /// </summary>
        public async Task<Deck> GetExampleBreakDownDeck(string archetype, string gameplay)
        {
            Deck Deck = new Deck();
            archetype = NameUltilities.FixName(archetype);
            try
            {
                Deck = await _anonymousHttpClient.CreateAnonymousClient()
                    .GetFromJsonAsync<Deck>($"api/Deck/GetExampleBreakDownDeck/" + archetype + "/" + gameplay);
            }
            catch (Exception)
            {
                return null;
            }
            return Deck;
        }
        /// <summary>
        /// No try block: failures propagate unwrapped, as in GetAllDeck. The result is whatever
        /// AccountDeckModel the reply body holds.
        /// </summary>
        public async Task<AccountDeckModel> GetReUseTournamentDeckByUserIdAndGameplay(string userId, string gameplay)
        {
            var httpClient = await _authenticatedHttpClient.CreateClient();
            AccountDeckModel Deck = new();
            if (httpClient.BaseAddress == null) //if null, then exception Thrown
            {
                Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
            }
            
            Deck = await httpClient.GetFromJsonAsync<AccountDeckModel>($"api/Deck/GetReUseTournamentDeckByUserIdAndGameplay/" + userId + "/" + gameplay);
            return Deck;
        }

        /// <summary>
        /// The card name goes through NameUltilities.FixName before becoming a path segment. While
        /// prerendering, the request runs via Task.Run and the calling thread waits on GetResult,
        /// so the method completes synchronously; otherwise it is awaited normally. Neither branch
        /// catches failures.
        /// </summary>
        public async Task<List<Deck>> GetDeckByCardName(string CardName, string gameplay)
        {
            List<Deck> Decks = new List<Deck>();

            CardName = NameUltilities.FixName(CardName);

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                        .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByCardName/" + CardName + "/" + gameplay);

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByCardName/" + CardName + "/" + gameplay);
            }

            return Decks;
        }

        /// <summary>
        /// Same flow as GetDeckByCardName, with the skill name fixed and sent to the GetDeckBySkill
        /// route.
        /// </summary>
        public async Task<List<Deck>> GetDeckBySkill(string Skill, string gameplay)
        {
            List<Deck> Decks = new List<Deck>();
            Skill = NameUltilities.FixName(Skill);

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckBySkill/" + Skill
                    + "/" + gameplay);

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckBySkill/" + Skill
                    + "/" + gameplay);
            }

            return Decks;
        }

        /// <summary>
        /// Same flow as GetDeckByCardName, with the character name fixed and sent to the
        /// GetDeckByCharacter route.
        /// </summary>
        public async Task<List<Deck>> GetDeckByCharacter(string Character, string gameplay)
        {
            List<Deck> Decks = new List<Deck>();
            Character = NameUltilities.FixName(Character);

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByCharacter/" + Character
                    + "/" + gameplay);

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByCharacter/" + Character
                    + "/" + gameplay);
            }

            return Decks;
        }


        /// <summary>
        /// Same flow as GetDeckByCardName, with the archetype name fixed and sent to the
        /// GetDeckByArchetype route.
        /// </summary>
        public async Task<List<Deck>> GetDeckByArchetype(string Archetype, string gameplay)
        {
            List<Deck> Decks = new List<Deck>();

            Archetype = NameUltilities.FixName(Archetype);

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByArchetype/" + Archetype
                    + "/" + gameplay);

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>("api/Deck/GetDeckByArchetype/" + Archetype
                    + "/" + gameplay);
            }

            return Decks;
        }


        /// <summary>
        /// Same prerender split as GetDeckByCardName, with no name fixing; guide 12 with gameplay x
        /// gives the path api/Deck/GetDeckByGuide/12/x.
        /// </summary>
        public async Task<List<Deck>> GetDeckByGuide(int GuideId, string gameplay)
        {
            List<Deck> Decks = new List<Deck>();
            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                    .GetFromJsonAsync<List<Deck>>($"api/Deck/GetDeckByGuide/{GuideId}/{gameplay}");

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>($"api/Deck/GetDeckByGuide/{GuideId}/{gameplay}");
            }

            return Decks;
        }


        /// <summary>
        /// Same prerender split as the other lookups; only the tournament id goes into the path.
        /// </summary>
        public async Task<List<Deck>> GetStatisticDeckByTournament(int TournamentId)
        {
            List<Deck> Decks = new List<Deck>();

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                Decks = Task.Run(async () =>
                {

                    return await client
                    .GetFromJsonAsync<List<Deck>>($"api/Deck/GetStatisticDeckByTournament/{TournamentId}");

                }).GetAwaiter().GetResult();
            }
            else
            {
                Decks = await client
                    .GetFromJsonAsync<List<Deck>>($"api/Deck/GetStatisticDeckByTournament/{TournamentId}");
            }

            return Decks;
        }
        /// <summary>
        /// Has no prerender branch and no catch: the request is always awaited and failures
        /// propagate to the caller.
        /// </summary>
        public async Task<List<Deck>> GetDeckByTournamentId(int TournamentId)
        {
            List<Deck> Decks = new List<Deck>();
            Decks = await _anonymousHttpClient.CreateAnonymousClient()
                .GetFromJsonAsync<List<Deck>>($"api/Deck/GetDeckByTournamentId/{TournamentId}");

            return Decks;
        }
        /// <summary>
        /// Calls the V2 route although the method name has no suffix; otherwise it follows the same
        /// prerender split as the other lookups.
        /// </summary>
        public async Task<List<DeckTournamentsStatistics>> GetTopDeckStatisticResultByTournamentId(int TournamentId)
        {
            List<DeckTournamentsStatistics> results = new List<DeckTournamentsStatistics>();

            var client = _anonymousHttpClient.CreateAnonymousClient();

            if (_prerenderService.IsPrerendering())
            {
                results = Task.Run(async () =>
                {
                    return await client
                        .GetFromJsonAsync<List<DeckTournamentsStatistics>>($"api/Deck/GetTopDeckStatisticResultByTournamentIdV2/{TournamentId}");

                }).GetAwaiter().GetResult();
            }
            else
            {
                results = await client
                    .GetFromJsonAsync<List<DeckTournamentsStatistics>>($"api/Deck/GetTopDeckStatisticResultByTournamentIdV2/{TournamentId}");
            }

            return results;
        }

        /// <summary>
        /// Serializes the whole list to one JSON string and passes it to SetLocalStorage under the
        /// per-gameplay key GetLocalDeck reads, e.g. gameplay tcg gives the key LocalUserDeck-tcg.
        /// </summary>
        public async Task SetLocalDeck(string gameplay, List<Deck> decks)
        {
            var value = System.Text.Json.JsonSerializer.Serialize(decks);
            var key = LocalDeck + "-" + gameplay;
            await _jSRuntime.InvokeVoidAsync("SetLocalStorage", key, value);
        }

        /// <summary>
        /// Prefix of the storage key; the gameplay value is appended after a hyphen, giving one
        /// stored list per gameplay.
        /// </summary>
        private readonly string LocalDeck = "LocalUserDeck";
        /// <summary>
        /// Returns an empty list without touching JS interop while prerendering, and also when the
        /// stored value is null or empty. Otherwise the JSON is deserialized and sorted by Id
        /// descending, so stored ids 3, 9, 5 come back as 9, 5, 3.
        /// </summary>
        public async Task<List<Deck>> GetLocalDeck(string gameplay)
        {
            var returnValue = new List<Deck>();

            if (_prerenderService.IsPrerendering())
            {
                return returnValue;
            }

            var key = LocalDeck + "-" + gameplay;
            var result = await _jSRuntime.InvokeAsync<string>("GetLocalStorage", key);
            if (string.IsNullOrEmpty(result))
            {
                return returnValue;
            }

            returnValue = System.Text.Json.JsonSerializer.Deserialize<List<Deck>>(result);

            returnValue = returnValue.OrderByDescending(c => c.Id).ToList();

            return returnValue;
        }
        /// <summary>
        /// Copies the whole response stream into memory and returns it as a byte array;
        /// GetStreamAsync throws on a non-success status and nothing here catches it.
        /// </summary>
        public async Task<byte[]> DownloadYDKDeck(int deckId)
        {
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            using var file = await httpClient.GetStreamAsync($"api/Deck/DownloadYDKDeck/{deckId}");
            MemoryStream ms = new MemoryStream();
            file.CopyTo(ms);
            var bytes = ms.ToArray();
            ms.Dispose();
            ms.Close();
            return bytes;
        }
        /// <summary>
        /// Same as DownloadYDKDeck, against the EDO route.
        /// </summary>
        public async Task<byte[]> DownloadEDODeck(int deckId)
        {
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            using var file = await httpClient.GetStreamAsync($"api/Deck/DownloadEDODeck/{deckId}");
            MemoryStream ms = new MemoryStream();
            file.CopyTo(ms);
            var bytes = ms.ToArray();
            ms.Dispose();
            ms.Close();
            return bytes;
        }
        /// <summary>
        /// Uses the anonymous client with the base-address fallback; the Guid goes into the path in
        /// its default hyphenated form. Any failure returns null.
        /// </summary>
        public async Task<List<Deck>> GetDeckUserProfile(Guid userId)
        {
            var httpClient = _anonymousHttpClient.CreateAnonymousClient();
            var Decks = new List<Deck>();
            try
            {
                if (httpClient.BaseAddress == null) //if null, then exception Thrown
                {
                    Uri baseUri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    httpClient.BaseAddress = new Uri(baseUri.GetLeftPart(UriPartial.Authority));
                }

                Decks = await httpClient.GetFromJsonAsync<List<Deck>>($"api/Deck/GetDeckUserProfile/{userId}");
            }
            catch (Exception ex)
            {
                return null;
            }
            return Decks;
        }
    }
}
