/*
 * Reads top-deck lists for the UI. Each method issues one JSON GET through an anonymous HTTP
 * client to an api/TopDeck route built from its arguments, and returns the deserialized deck list.
 */
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class TopDeckService(IAnonymousHttpClient anonymousHttpClient) : ITopDeckService
{
    private readonly IAnonymousHttpClient _anonymousHttpClient = anonymousHttpClient;

    public async Task<List<Deck>> GetTopDeckDetailsPageByArchetypeId(int id)
    {
        List<Deck> returnResult = [];
        // The id is interpolated directly, so id 42 requests
        // "api/TopDeck/GetTopDeckDetailsPageByArchetypeId/42".
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Deck>>($"api/TopDeck/GetTopDeckDetailsPageByArchetypeId/{id}");

    }
    public async Task<List<Deck>> GetTopDeckDetailsPageByGameplayAndArchetype(string Archetype, string gameplay)
    {
        List<Deck> returnResult = [];
        // The archetype comes before the gameplay in the path, matching the parameter order.
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Deck>>("api/TopDeck/GetTopDeckDetailsPageByGameplayAndArchetype/" + Archetype + "/" + gameplay);
    }
    public async Task<List<Deck>> GetTopDeckNew(string gameplay)
    {
        List<Deck> returnResult = [];
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Deck>>("api/TopDeck/GetTopDeckNew/" + gameplay);
    }

}
