/*
 * Fetches card name suggestions for search input through the anonymous HTTP client, with one
 * method for standard cards and one for Rush cards.
 */
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class GetCardSuggestion : ICardSuggestionService
    {
        private readonly IAnonymousHttpClient _anonymousHttpClient;

        public GetCardSuggestion(IAnonymousHttpClient anonymousHttpClient)
        {
            _anonymousHttpClient = anonymousHttpClient;
        }

        public async Task<List<CardSuggestion>> SearchCardSuggestion(string search)
        {
            List<CardSuggestion> returnValue = new();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            // The raw search text passes through NameUltilities.FixName before it is appended as
            // the last path segment, and the deserialized list is returned as is.
            search = NameUltilities.FixName(search);
            returnValue = await client.GetFromJsonAsync<List<CardSuggestion>>($"api/Card/SearchCardSuggestion/" + search);

            return returnValue;
        }






        public async Task<List<CardSuggestion>> SearchRushCardSuggestion(string search)
        {
            List<CardSuggestion> returnValue = new();
            var client = _anonymousHttpClient.CreateAnonymousClient();
            search = NameUltilities.FixName(search);
            returnValue = await client.GetFromJsonAsync<List<CardSuggestion>>($"api/Card/SearchRushCardSuggestion/" + search);

            return returnValue;
        }
    }
}
