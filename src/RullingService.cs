/*
 * Reads Q&A rulings from the server over an anonymous HTTP client, by card name, by card id or by
 * single ruling id, and sends word replacements over the authenticated client. The read methods
 * return the deserialized JSON directly.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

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

        // The name is joined into the path without encoding; the int overload below sends the same
        // "GetRullings/" route with a numeric segment.
        return await client.GetFromJsonAsync<List<QARulling>>("api/Rulling/GetRullings/" + name);
    }

    public async Task<List<QARulling>> GetRullings(int cardId)
    {
        var client = _anonymousHttpClient.CreateAnonymousClient();

        return await client.GetFromJsonAsync<List<QARulling>>($"api/Rulling/GetRullings/{cardId}");
    }

    public async Task<QARulling> GetSingleRullings(int rullingId)
    {
        var client = _anonymousHttpClient.CreateAnonymousClient();

        // Returns a single ruling deserialized from JSON; a JSON null response body yields null.
        return await client.GetFromJsonAsync<QARulling>($"api/Rulling/GetSingleRullings/{rullingId}");
    }

    public async Task ReplaceSingleWord(ReplaceWordModel replaceWord)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        // The base-address fallback matches the other authenticated services, taking the authority
        // from the "_currentUrl" environment variable.
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        // The response is not inspected, so a non-success status code raises no exception here,
        // unlike MenuService's writes.
        await client.PostAsJsonAsync("api/Rulling/ReplaceSingleWord", replaceWord);
    }
}
