/*
 * Fetches card and skill statistics for the UI. Most methods issue one JSON GET through an
 * anonymous HTTP client, building the path by appending their string arguments. Ranking data is
 * read as a JSON file named after the gameplay under a fixed storage base URL. Archetype
 * statistics take one of three routes: an HTTP JSON call while prerendering, or otherwise a gRPC
 * call whose V4 cards are mapped to the V1 StatisticsCard form. That gRPC call goes to the
 * fixed-host client when the current navigation URI passes IsSelroRel and to the injected client
 * in every other case.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService.V4;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;

namespace InterfaceService.Services;

public class StatisticsService(IAnonymousHttpClient anonymousHttpClient,
    CardServiceV4.CardServiceV4Client cardServiceClient,
    IPrerenderService prerenderService, NavigationManager navigationManager) : IStatisticsService
{
    private readonly IAnonymousHttpClient _anonymousHttpClient = anonymousHttpClient;
    private readonly CardServiceV4.CardServiceV4Client _cardServiceClient = cardServiceClient;
    /// <summary>
    /// This client always targets a fixed host over gRPC-Web, independent of the injected client;
    /// it is chosen only when the current URI passes IsSelroRel.
    /// </summary>
    private readonly CardServiceV4.CardServiceV4Client _selrorelCardServiceClient = new CardServiceV4.CardServiceV4Client(GrpcChannel.ForAddress("https://duel-stats.example/", new GrpcChannelOptions
    {
        HttpHandler = new GrpcWebHandler(new HttpClientHandler())
    }));

    private readonly IPrerenderService _prerenderService = prerenderService;
    private readonly NavigationManager _navigationManager = navigationManager;
    /// <summary>
    /// Ranking URLs append the gameplay name and ".json" to this base, so it must end with a slash;
    /// gameplay "abc" gives ".../TopCard/abc.json".
    /// </summary>
    private readonly string BaseUrl = "https://cdn-storage.example/storage/Cdn/TopCard/";
    public async Task<List<CardStatisticRecord>> GetRankingCardByGameplay(string Gameplay)
    {
        List<CardStatisticRecord> returnResult = [];
        // GetFromJsonAsync throws HttpRequestException on a non-success status, so a missing
        // ranking file surfaces as an exception rather than an empty list.
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CardStatisticRecord>>(BaseUrl + Gameplay + ".json");

    }

    public async Task<List<StatisticsCard>> GetStatisticsCardByArchetypeGameplay(string Archetype, string Gameplay)
    {
        List<StatisticsCard> returnResult = [];
        // While prerendering, the data comes from the relative HTTP API route; the gRPC clients
        // are only used once the page runs interactively.
        if (_prerenderService.IsPrerendering())
        {
            returnResult = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<StatisticsCard>>("api/StatisticsCard/GetStatisticsCardByArchetypeGameplay/" + Archetype + "/" + Gameplay);
        }
        else
        {
            // The host is chosen on each call from the current URI, so navigating between hosts
            // changes which gRPC client serves the next request.
            if (_navigationManager.Uri.IsSelroRel())
            {
                var response = await _selrorelCardServiceClient.GetStatisticsCardByArchetypeGameplayAsync(new RequestStatisticV4() { Archetype = Archetype, Slug = Gameplay });
                // Mapping through ConvertToV1 makes both gRPC branches return the same
                // StatisticsCard type as the HTTP branch.
                returnResult = response.Cards.ToList().ConvertToV1();
            }
            else
            {
                var response = await _cardServiceClient.GetStatisticsCardByArchetypeGameplayAsync(new RequestStatisticV4() { Archetype = Archetype, Slug = Gameplay });
                returnResult = response.Cards.ToList().ConvertToV1();
            }

        }
        return returnResult;

    }
    public async Task<List<StatisticsCard>> GetStatisticsCardDetail(string CardName, string Gameplay)
    {
        List<StatisticsCard> returnResult = [];
        HttpClient client = _anonymousHttpClient.CreateAnonymousClient();
        // The path is relative, so it resolves against the anonymous client's base address; the
        // card name and gameplay are inserted as given.
        return await client.GetFromJsonAsync<List<StatisticsCard>>("api/StatisticsCard/GetStatisticsCardDetail/" + CardName + "/" + Gameplay);
    }
    public async Task<List<StatisticsSkill>> GetStatisticsSkillByArchetypeGameplay(string archetype, string game)
    {
        List<StatisticsSkill> returnResult = [];
        // Skill statistics share the StatisticsCard controller route, with the archetype and game
        // as the last two path segments.
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<StatisticsSkill>>("api/StatisticsCard/GetStatisticsSkillByArchetypeGameplay/" + archetype + "/" + game);
    }
}
