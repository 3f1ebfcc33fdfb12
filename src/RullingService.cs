using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

/// <summary>
/// Reads ruling Q&amp;A anonymously, while editing wording needs the authenticated client.
/// </summary>
public class RullingService : IRullingService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
    private readonly IAnonymousHttpClient _anonymousHttpClient;
    public RullingService(IAuthenticatedHttpClient httpClient, IAnonymousHttpClient anonymousHttpClient)
    {
        _authenticatedHttpClient = httpClient;
        _anonymousHttpClient = anonymousHttpClient;
    }
    public async Task<List<QARulling>> GetRullings(string name)
    {
        var client = _anonymousHttpClient.CreateAnonymousClient();

        // The request runs on the thread pool and the caller blocks on its result, so this method
        // never actually awaits.
        return Task.Run(() => client.GetFromJsonAsync<List<QARulling>>("api/Rulling/GetRullings/" + name)).GetAwaiter().GetResult();
    }

    public async Task<List<QARulling>> GetRullings(int cardId)
    {
        var client = _anonymousHttpClient.CreateAnonymousClient();

        // A numeric cardId uses the same route as the name overload, so a name made only of digits
        // reaches the same endpoint.
        return Task.Run(() => client.GetFromJsonAsync<List<QARulling>>($"api/Rulling/GetRullings/{cardId}")).GetAwaiter().GetResult();
    }

    public async Task<QARulling> GetSingleRullings(int rullingId)
    {
        var client = _anonymousHttpClient.CreateAnonymousClient();

        return Task.Run(() => client.GetFromJsonAsync<QARulling>($"api/Rulling/GetSingleRullings/{rullingId}")).GetAwaiter().GetResult();
    }

    public async Task ReplaceSingleWord(ReplaceWordModel replaceWord)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.OriginalString.Replace(uri.LocalPath, string.Empty));
        }
        // The response status is ignored.
        await client.PostAsJsonAsync("api/Rulling/ReplaceSingleWord", replaceWord);
    }
}
