/*
 * Client-side wrapper for the character and character-skill HTTP API under api/Character. Public
 * reads use a client from the anonymous factory with GetFromJsonAsync, which throws on a
 * non-success status. The full listings and every create, edit, delete and replace call use the
 * authenticated factory. Each authenticated method first gives its client a base address taken
 * from the _currentUrl environment variable when it has none, then sends its request. Two
 * gameplay-skill reads keep their result in local storage for 24 hours, except while prerendering.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;
namespace InterfaceService.Services
{
    public class CharacterService : ICharacterService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager _navigationManager;
        /// <summary>
        /// Decides whether the two cached reads may touch local storage or must go straight to the
        /// network.
        /// </summary>
        private readonly IPrerenderService _prerenderService;
        /// <summary>
        /// Holds the cached skill results, keyed by method name plus gameplay id and stamped with
        /// the time they were stored.
        /// </summary>
        private readonly ILocalStorage _localStorage;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        public CharacterService(IAuthenticatedHttpClient httpClient, NavigationManager navigationManager, IPrerenderService prerenderService, ILocalStorage localStorage, IAnonymousHttpClient anonymousHttpClient)
        {
            _authenticatedHttpClient = httpClient;
            _navigationManager = navigationManager;
            _prerenderService = prerenderService;
            _localStorage = localStorage;
            _anonymousHttpClient = anonymousHttpClient;
        }
        //Read
        public async Task<List<Character>> GetCharacterByGameplayId(int id)
        {
			var returnValue = new List<Character>();
            // GetFromJsonAsync deserializes the JSON body and throws HttpRequestException on an
            // error status. The id is formatted into the route, so id 7 requests
            // api/Character/GetCharacterByGameplayId/7.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Character>>($"api/Character/GetCharacterByGameplayId/{id}");
        }
        public async Task<List<Character>> GetCharacterByGameplaySlug(string slug)
        {
            var returnValue = new List<Character>();
            // Unlike the name lookups below, the slug is appended without escaping, so it must
            // already be a single URL-safe path segment.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Character>>("api/Character/GetCharacterByGameplaySlug/" + slug);
        }
        public async Task<CharacterDetailsModel> GetSingleCharacterByName(string name)
        {
			var returnValue = new CharacterDetailsModel();
            // Uri.EscapeDataString turns a space into %20 and a slash into %2F, so any name stays
            // one route segment.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CharacterDetailsModel>("api/Character/GetSingleCharacterByName/" + Uri.EscapeDataString(name));
        }
        public async Task<SkillDetailsModel> GetCharacterSkillPageByName(string name)
        {
            var returnValue = new SkillDetailsModel();
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<SkillDetailsModel>("api/Character/GetCharacterSkillPageByName/" + Uri.EscapeDataString(name));
        }
        public async Task<CharacterSkill> GetCharacterSkillById(int Id)
		{
			var returnValue = new CharacterSkill();
            // The skill id goes into the route as-is; a missing skill surfaces as whatever the
            // server returns, and an error status throws.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CharacterSkill>($"api/Character/GetCharacterSkillById/{Id}");
        }
        public async Task<List<CharacterSkill>> GetSearchCharacterSkill(string name)
        {
			var returnValue = new List<CharacterSkill>();
            // Search terms are escaped the same way as names, so partial or multi-word terms reach
            // the server intact.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CharacterSkill>>("api/Character/GetSearchCharacterSkill/" + Uri.EscapeDataString(name));
		}
        public async Task<List<Character>> GetSearchCharacter(string name)
        {
            var returnValue = new List<Character>();
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Character>>("api/Character/GetSearchCharacter/" + Uri.EscapeDataString(name));
        }
        public async Task<List<Character>> GetAllCharacter(bool IsIncludeWorldAndGameplay)
        {
            // The authenticated factory is awaited for each call, and the client it returns may
            // have no base address yet.
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            var returnValue = new List<Character>();
            // A relative request URI needs a BaseAddress, or HttpClient throws
            // InvalidOperationException. The fallback reads _currentUrl, which must hold an
            // absolute URL. If it is unset, the Uri constructor throws on null.
            // GetLeftPart(UriPartial.Authority) keeps only scheme, host and port and drops any
            // path and query.
            if (authenticatedHttpClient.BaseAddress == null)
            {
                var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);
            }
            // A bool formats as True or False, so passing true requests
            // api/Character/GetAllCharacter/True.
            return await authenticatedHttpClient.GetFromJsonAsync<List<Character>>($"api/Character/GetAllCharacter/{IsIncludeWorldAndGameplay}");
        }
        public async Task<List<CharacterSkill>> GetAllCharacterSkill(bool IsInclude)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            var returnValue = new List<CharacterSkill>();
            if (authenticatedHttpClient.BaseAddress == null)
            {
                var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);
                authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);
            }
            // This uses the same base-address fallback as GetAllCharacter, and IsInclude likewise
            // becomes True or False in the last route segment.
            return await authenticatedHttpClient.GetFromJsonAsync<List<CharacterSkill>>($"api/Character/GetAllCharacterSkill/{IsInclude}");
        }
        //Create
        public async Task AddCharacter(Character Character)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            // The base-address setup sits inside the try, so a missing or malformed _currentUrl
            // passes through the catch and is rethrown like a network failure.
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                // PostAsJsonAsync serializes the character as the JSON body. It throws on
                // transport failures but not on an error status, and the response is discarded
                // here.
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/AddCharacter", Character);
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees the failure unchanged.
                throw;
            }
        }
        //Update
        public async Task EditCharacter(Character Character)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                // Editing is a POST like creation, sending the whole character to its own route.
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/EditCharacter", Character);

            }
            catch (Exception ex)
            {


                var errorMessage = ex.Message;
                throw;
            }
        }
        //Delete
        public async Task DeleteCharacter(Character Character)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                // Deletion is a POST carrying the whole character as the body rather than an HTTP
                // DELETE, so callers pass the object, not just an id.
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/DeleteCharacter", Character);

            }
            catch (Exception ex)
            {


                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Failures are caught and thrown again, and the status code is ignored.
        /// </summary>
        public async Task AddCharacterSkill(CharacterSkill CharacterSkill)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/AddCharacterSkill", CharacterSkill);

            }
            catch (Exception ex)
            {


                var errorMessage = ex.Message;
                throw;
            }
        }
        public async Task EditCharacterSkill(CharacterSkill CharacterSkill)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                // Mirrors EditCharacter for skills, with the same try, base-address fallback and
                // rethrow, and the response status is not read.
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/EditCharacterSkill", CharacterSkill);

            }
            catch (Exception ex)
            {


                var errorMessage = ex.Message;
                throw;
            }
        }
        /// <summary>
        /// This is a POST with the whole skill as the body. Failures are caught and thrown again.
        /// </summary>
        public async Task DeleteCharacterSkill(CharacterSkill CharacterSkill)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (authenticatedHttpClient.BaseAddress == null)
                {
                    var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                    var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                    authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

                }
                await authenticatedHttpClient.PostAsJsonAsync("api/Character/DeleteCharacterSkill", CharacterSkill);

            }
            catch (Exception ex)
            {


                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// There is no try/catch here; setup and network exceptions reach the caller, as above.
        /// The status code is still ignored.
        /// </summary>
        public async Task ReplaceCharacterSkillSingleWord(ReplaceWordModel ReplaceWordModel)
        {
            var authenticatedHttpClient = await _authenticatedHttpClient.CreateClient();

            if (authenticatedHttpClient.BaseAddress == null)
            {
                var uri = new Uri(System.Environment.GetEnvironmentVariable("_currentUrl")!);
                var urlWithPrefix = uri.GetLeftPart(UriPartial.Authority);

                authenticatedHttpClient.BaseAddress = new Uri(urlWithPrefix);

            }
            // The model is posted as JSON to the replace route, and nothing is read back from the
            // response.
            await authenticatedHttpClient.PostAsJsonAsync("api/Character/ReplaceCharacterSkillSingleWord", ReplaceWordModel);
        }

        public async Task<List<CharacterSkill>> GetCharacterSkillByGameplayId(int id)
        {
            var returnValue = new List<CharacterSkill>();
            // This is a plain uncached read, unlike the two methods below, which cache per
            // gameplay id.
            return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CharacterSkill>>($"api/Character/GetCharacterSkillByGameplayId/{id}");
        }

        public async Task<List<CharacterSkill>> GetDistinctCharacterSkillByGameplayId(int id)
        {
            var returnValue = new List<CharacterSkill>();
            // While prerendering, local storage is skipped: the list is always fetched and nothing
            // is stored from this pass.
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CharacterSkill>>($"api/Character/GetDistinctCharacterSkillByGameplayId/{id}");

            }
            else
            {
                // For id 7 the key is GetDistinctCharacterSkillByGameplayId-7. Using nameof keeps
                // the key tied to the method name, and the id keeps gameplays apart.
                var key = $"{nameof(GetDistinctCharacterSkillByGameplayId)}-{id}";
                var hour = 24;
                var itemTime = await _localStorage.GetItemTime(key, hour);
                // An entry 24 or more hours old is refetched. For example, a time stored 25 hours
                // ago gives 25 >= 24 and a new fetch, while one stored 23 hours ago reads the
                // cached list. Exactly 24 hours also refetches.
                if ((DateTime.Now - itemTime).TotalHours >= hour)
                {
                    returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CharacterSkill>>($"api/Character/GetDistinctCharacterSkillByGameplayId/{id}");
                    // The fresh list is stored with the current time, so calls within the next 24
                    // hours are served from storage.
                    await _localStorage.SetItemWithTime<List<CharacterSkill>>(key, returnValue, hour);
                }
                else
                {
                    // Returns whatever was last stored under this key, deserialized as a skill
                    // list.
                    returnValue = await _localStorage.GetItem<List<CharacterSkill>>(key);
                }

            }
            return returnValue;
        }
        public async Task<CharacterSkill> GetNoSkillCharacterSkillByGameplayId(int id)
        {
            var returnValue = new CharacterSkill();
            if (_prerenderService.IsPrerendering())
            {
                returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CharacterSkill>($"api/Character/GetNoSkillCharacterSkillByGameplayId/{id}");

            }
            else
            {
                // Same caching as above for a single skill. The different key prefix means the two
                // caches never collide for the same id.
                var key = $"{nameof(GetNoSkillCharacterSkillByGameplayId)}-{id}";
                var hour = 24;
                var itemTime = await _localStorage.GetItemTime(key, hour);
                if ((DateTime.Now - itemTime).TotalHours >= hour)
                {
                    returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CharacterSkill>($"api/Character/GetNoSkillCharacterSkillByGameplayId/{id}");
                    // The fetched skill is stored with its time before returning, so the next call
                    // within 24 hours skips the network.
                    await _localStorage.SetItemWithTime<CharacterSkill>(key, returnValue, hour);
                }
                else
                {
                    returnValue = await _localStorage.GetItem<CharacterSkill>(key);
                }

            }
            return returnValue;

        }




    }
}
