/*
 * Reads and saves tournament banlists, and builds the fixed set of banlist status options for
 * selection lists. The banlist read uses an anonymous client. While prerendering, it runs the
 * request on the thread pool and waits for the result; otherwise it awaits the request normally.
 * Saving posts through the authenticated client and stops on any non-success status. The options
 * list is built in code from TournamentBanlistType values and needs no request.
 */
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class TournamentBanlistService(IAuthenticatedHttpClient httpClient,
    IAnonymousHttpClient anonymousHttpClient,
    IPrerenderService prerenderService) : ITournamentBanlistService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient = httpClient;
    private readonly IAnonymousHttpClient _anonymousHttpClient = anonymousHttpClient;
    private readonly IPrerenderService _prerenderService = prerenderService;

    public async Task<List<Card>> GetBanlistByTournamentId(int id)
    {
        List<Card> returnResult = [];
        HttpClient client = _anonymousHttpClient.CreateAnonymousClient();
        if (_prerenderService.IsPrerendering())
        {
            returnResult = Task.Run(() => client.GetFromJsonAsync<List<Card>>($"api/Tournaments/GetBanlistByTournamentId/{id}")).GetAwaiter().GetResult();
        }
        else
        {
            returnResult = await client.GetFromJsonAsync<List<Card>>($"api/Tournaments/GetBanlistByTournamentId/{id}");
        }
        return returnResult;

    }

    public async Task SaveBanlist(TournamentBanlist tournamentBanlist)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        HttpResponseMessage response = await client.PostAsJsonAsync("api/Tournaments/SaveBanlist", tournamentBanlist);
        // EnsureSuccessStatusCode throws HttpRequestException for a non-2xx reply, so a rejected
        // save reaches the caller as an exception.
        response.EnsureSuccessStatusCode();
    }

    /// <summary>
    /// Each option takes its Name and Value from GetDisplayName and its Id from GetIntValue. The
    /// entries follow the order written here: Forbidden, Limited, SemiLimited, Unlimited,
    /// Unprinted. Adding a new TournamentBanlistType value does not add an option unless it is
    /// listed here.
    /// </summary>
    public List<SelectDropDown> GetCurrentBanlistOption()
    {
        List<SelectDropDown> selectDropDowns =
        [
            new()
            {
                Name = TournamentBanlistType.Forbidden.GetDisplayName(),
                Value = TournamentBanlistType.Forbidden.GetDisplayName(),
                Id = TournamentBanlistType.Forbidden.GetIntValue()
            },
            new()
            {
                Name = TournamentBanlistType.Limited.GetDisplayName(),
                Value = TournamentBanlistType.Limited.GetDisplayName(),
                Id = TournamentBanlistType.Limited.GetIntValue()
            },
            new()
            {
                Name = TournamentBanlistType.SemiLimited.GetDisplayName(),
                Value = TournamentBanlistType.SemiLimited.GetDisplayName(),
                Id = TournamentBanlistType.SemiLimited.GetIntValue()
            },
            new()
            {
                Name = TournamentBanlistType.Unlimited.GetDisplayName(),
                Value = TournamentBanlistType.Unlimited.GetDisplayName(),
                Id = TournamentBanlistType.Unlimited.GetIntValue()
            },
            new()
            {
                Name = TournamentBanlistType.Unprinted.GetDisplayName(),
                Value = TournamentBanlistType.Unprinted.GetDisplayName(),
                Id = TournamentBanlistType.Unprinted.GetIntValue()
            }
        ];

        return selectDropDowns;
    }
}
