/*
 * Fetches leaderboard lists from the server's "api/LeaderBoard" routes over an anonymous HTTP
 * client and returns the deserialized JSON, either filtered by a count or by a gameplay string.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class LeaderBoardService(IAnonymousHttpClient anonymousHttpClient) : ILeaderBoardService
{
    private readonly IAnonymousHttpClient _anonymousHttpClient = anonymousHttpClient;

    public async Task<List<LeaderBoard>> GetLeaderBoards(int amount = 0)
    {
        List<LeaderBoard> results = new();
        HttpClient client = _anonymousHttpClient.CreateAnonymousClient();
        // An amount of 0, which is also the default, requests the unbounded list; any other value
        // is added as a path segment, so 10 requests "api/LeaderBoard/10".
        if (amount == 0)
            results = await client.GetFromJsonAsync<List<LeaderBoard>>("api/LeaderBoard");
        else
            results = await client.GetFromJsonAsync<List<LeaderBoard>>($"api/LeaderBoard/{amount}");

        return results;
    }

    public async Task<List<LeaderBoard>> GetLeaderBoards(string gameplay)
    {
        HttpClient client = _anonymousHttpClient.CreateAnonymousClient();
        // The gameplay text is joined into the path as given, with no URL encoding.
        return await client.GetFromJsonAsync<List<LeaderBoard>>("api/LeaderBoard/" + gameplay);
    }
}
