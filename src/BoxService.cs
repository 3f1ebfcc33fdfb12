/*
 * Turns calls about boxes, box types and deck pack-box models into HTTP requests against api/Box
 * endpoints and returns the JSON-deserialized bodies. Public page lookups, including the box
 * search and the pack-box lookups, go through an anonymous client. The other queries and every
 * add, edit and delete go through an authenticated client. When that client has no base address,
 * one is built from the _currentUrl environment variable. The class keeps no state of its own
 * beyond the four injected services, so its methods need no call order.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class BoxService : IBoxService
    {
        private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
        private readonly NavigationManager _navigationManager;
        private readonly IAnonymousHttpClient _anonymousHttpClient;
        /// <summary>
        /// Consulted only by the two pack-box lookups, to choose between a blocking request and an
        /// awaited one.
        /// </summary>
        private readonly IPrerenderService _prerenderService;

        public BoxService(IAuthenticatedHttpClient httpClient, NavigationManager navigationManager, IAnonymousHttpClient anonymousHttpClient, IPrerenderService prerenderService)
        {
            _authenticatedHttpClient = httpClient;
            _navigationManager = navigationManager;
            _anonymousHttpClient = anonymousHttpClient;
            _prerenderService = prerenderService;
        }
        /// <summary>
        /// gameplayId becomes a path segment. A non-success status makes GetFromJsonAsync throw
        /// HttpRequestException, and a JSON null body returns null rather than the empty list built
        /// first.
        /// </summary>
        public async Task<List<Box>> GetBoxListByGameplayIdForBoxPage(int gameplayId)
        {
            List<Box> result = new List<Box>();
            result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Box>>($"api/Box/GetBoxListByGameplayIdForBoxPage/{gameplayId}");
            return result;
        }
        /// <summary>
        /// The three ids form consecutive path segments in the order gameplayId, BoxType1Id,
        /// BoxType2Id.
        /// </summary>
        public async Task<List<Box>> GetBoxListByGameplayIdAnd2BoxTypeId(int gameplayId, int BoxType1Id, int BoxType2Id)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<Box> result = new List<Box>();
            // The relative api/Box path needs a base address to resolve against. The environment
            // variable is parsed as an absolute URI and cut to scheme, host and port, so any path
            // or query in it is dropped. If the variable is unset, the Uri constructor throws
            // ArgumentNullException before any request is sent.
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            result = await client.GetFromJsonAsync<List<Box>>($"api/Box/GetBoxListByGameplayIdAnd2BoxTypeId/{gameplayId}/{BoxType1Id}/{BoxType2Id}");
            return result;
        }

        public async Task<List<Box>> GetBoxListByGameplayIdAndBoxTypeId(int gameplayId, int BoxTypeId)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<Box> result = new List<Box>();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            result = await client.GetFromJsonAsync<List<Box>>($"api/Box/GetBoxListByGameplayIdAndBoxTypeId/{gameplayId}/{BoxTypeId}");
            return result;
        }
        public async Task<BoxType> GetSingleBoxTypeByName(string name)
        {
            BoxType result = new BoxType();
            // The name is appended without escaping, unlike in GetSearchBox, so a slash or
            // question mark in it changes the request path or starts a query string.
            result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<BoxType>("api/Box/GetSingleBoxTypeByName/" + name);
            return result;
        }
        public async Task<BoxDetailsPageModel> GetBoxDetailsPageModelByBoxName(string name)
        {
            BoxDetailsPageModel result = new BoxDetailsPageModel();
            // Same unescaped concatenation as GetSingleBoxTypeByName, fetching the whole
            // details-page model in one request.
            result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<BoxDetailsPageModel>("api/Box/GetBoxDetailsPageModelByBoxName/" + name);
            return result;
        }
        public async Task<List<Box>> GetSearchBox(string name)
        {
            List<Box> result = new List<Box>();
            // Uri.EscapeDataString percent-encodes the search text, so spaces and slashes stay
            // inside one path segment. A null name throws ArgumentNullException before the
            // request.
            result = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Box>>("api/Box/GetSearchBox/" + Uri.EscapeDataString(name));
            return result;
        }
        public async Task AddBoxType(BoxType BoxType)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            // The response is discarded, and a non-success status code completes without an
            // exception. As in the box methods, exceptions here propagate to the caller.
            await client.PostAsJsonAsync("api/Box/AddBoxType", BoxType);
        }

        /// <summary>
        /// Posts the whole BoxType as JSON. As in AddBoxType, the response is not inspected.
        /// </summary>
        public async Task EditBoxType(BoxType BoxType)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Box/EditBoxType", BoxType);
        }

        /// <summary>
        /// Deletion is also a POST that carries the full BoxType as its body, not a DELETE
        /// addressed by id.
        /// </summary>
        public async Task DeleteBoxType(BoxType BoxType)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            await client.PostAsJsonAsync("api/Box/DeleteBoxType", BoxType);
        }
        /// <summary>
        /// Unlike the single box-type lookup by name, the full list goes through the authenticated
        /// client.
        /// </summary>
        public async Task<List<BoxType>> GetAllBoxType()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<BoxType> result = new List<BoxType>();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            result = await client.GetFromJsonAsync<List<BoxType>>("api/Box/GetAllBoxType");
            return result;
        }

        public async Task<List<DeckPackBoxModel>> GetPackBoxModelByDeckId(int deckId)
        {
            List<DeckPackBoxModel> result = new List<DeckPackBoxModel>();
            var tempClient = _anonymousHttpClient.CreateAnonymousClient();
            // While prerendering, the request is made synchronously on a worker thread. Otherwise
            // it is awaited normally; both branches hit the same endpoint.
            if (_prerenderService.IsPrerendering())
            {
                // Task.Run starts the request on a thread-pool thread, and GetResult blocks the
                // current thread until it finishes. A failure is rethrown directly rather than
                // wrapped in an AggregateException.
                result = Task.Run(() => tempClient.GetFromJsonAsync<List<DeckPackBoxModel>>($"api/Box/GetPackBoxModelByDeckId/{deckId}")).GetAwaiter().GetResult();
            }
            else
            {
                result = await tempClient.GetFromJsonAsync<List<DeckPackBoxModel>>($"api/Box/GetPackBoxModelByDeckId/{deckId}");
            }
            return result;
        }

        public async Task<List<DeckPackBoxModel>> GetPackBoxModelByArchetypeGameplay(string archetype, string gameplay)
        {
            List<DeckPackBoxModel> result = new List<DeckPackBoxModel>();
            var tempClient = _anonymousHttpClient.CreateAnonymousClient();
            if (_prerenderService.IsPrerendering())
            {
                // The same blocking path as GetPackBoxModelByDeckId. A null archetype or gameplay
                // makes EscapeDataString throw inside the lambda, and GetResult surfaces that
                // exception before any request is sent.
                result = Task.Run(() => tempClient.GetFromJsonAsync<List<DeckPackBoxModel>>("api/Box/GetPackBoxModelByArchetypeGameplay/" + Uri.EscapeDataString(archetype) + "/" + Uri.EscapeDataString(gameplay))).GetAwaiter().GetResult();
            }
            else
            {
                // Archetype and gameplay become two escaped path segments in that order. An empty
                // archetype produces a double slash in the path.
                result = await tempClient.GetFromJsonAsync<List<DeckPackBoxModel>>("api/Box/GetPackBoxModelByArchetypeGameplay/" + Uri.EscapeDataString(archetype) + "/" + Uri.EscapeDataString(gameplay));
            }
            return result;
        }
        public async Task<List<Box>> GetAllBox()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<Box> result = new List<Box>();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            result = await client.GetFromJsonAsync<List<Box>>("api/Box/GetAllBox");
            return result;
        }
        /// <summary>
        /// Differs from GetAllBox only in the endpoint path. What the returned boxes contain beyond
        /// that is decided by the server.
        /// </summary>
        public async Task<List<Box>> GetAllBoxIncludeGameplayAndBoxType()
        {
            var client = await _authenticatedHttpClient.CreateClient();
            List<Box> result = new List<Box>();
            if (client.BaseAddress == null)
            {
                Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            result = await client.GetFromJsonAsync<List<Box>>("api/Box/GetAllBoxIncludeGameplayAndBoxType");
            return result;
        }
        /// <summary>
        /// Add and edit post a ManageBoxModel, while delete posts a plain Box. All three ignore the
        /// response, so a rejected request completes without an exception.
        /// </summary>
        public async Task AddBox(ManageBoxModel ManageBoxModel)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
                }
                // Any exception raised here, or while building the base address, is caught below
                // and thrown again, as is a failure inside CreateClient, before the try.
                await client.PostAsJsonAsync("api/Box/AddBox", ManageBoxModel);
            }
            catch (Exception ex)
            {
                string errorMessage;

                errorMessage = ex.Message;
                throw;

            }
        }

        public async Task EditBox(ManageBoxModel ManageBoxModel)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Box/EditBox", ManageBoxModel);
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the caught exception with its original stack trace, so
                // callers see the same failure they would see without the try block.
                string errorMessage;

                errorMessage = ex.Message;
                throw;

            }
        }

        public async Task DeleteBox(Box Box)
        {
            var client = await _authenticatedHttpClient.CreateClient();
            try
            {
                if (client.BaseAddress == null)
                {
                    Uri uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                    client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
                }
                await client.PostAsJsonAsync("api/Box/DeleteBox", Box);
            }
            catch (Exception ex)
            {
                // As in AddBox and EditBox, failures reach the caller unchanged.
                string errorMessage;

                errorMessage = ex.Message;
                throw;

            }
        }
    }
}
