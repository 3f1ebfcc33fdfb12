/*
 * Client-side service for worlds against the World API. Add, edit and delete are JSON POSTs and
 * GetAllWorld is a GET. All four go through the authenticated client, with a base address taken
 * from the _currentUrl environment variable when the client has none. GetWorldByGameplayId reads
 * through the anonymous client.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class WorldService : IWorldService
{
    private readonly IAnonymousHttpClient _anonymousHttpClient;
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;

    public WorldService(IAnonymousHttpClient anonymousHttpClient, IAuthenticatedHttpClient authenticatedHttpClient)
    {
        _anonymousHttpClient = anonymousHttpClient;
        _authenticatedHttpClient = authenticatedHttpClient;
    }

    public async Task AddWorld(World world)
    {
        var _httpClient = await _authenticatedHttpClient.CreateClient();
        // Without a base address the relative api/World paths cannot be resolved, so the scheme,
        // host and port of _currentUrl are used.
        if (_httpClient.BaseAddress is null)
        {
            var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
            _httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
        }
        // The world is serialized as the request body. No status check follows, so an error status
        // still completes the task.
        await _httpClient.PostAsJsonAsync("api/World/AddWorld", world);
    }

    public async Task EditWorld(World world)
    {
        var _httpClient = await _authenticatedHttpClient.CreateClient();
        if (_httpClient.BaseAddress is null)
        {
            var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
            _httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
        }
        await _httpClient.PostAsJsonAsync("api/World/EditWorld", world);
    }

    public async Task DeleteWorld(World world)
    {
        var _httpClient = await _authenticatedHttpClient.CreateClient();
        if (_httpClient.BaseAddress is null)
        {
            var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
            _httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
        }
        // Delete sends the full world, as add and edit do, rather than just an id.
        await _httpClient.PostAsJsonAsync("api/World/DeleteWorld", world);
    }

    public async Task<List<World>> GetAllWorld(bool IsIncludeGameplay)
    {
        var returnValue = new List<World>();

        var _httpClient = await _authenticatedHttpClient.CreateClient();
        if (_httpClient.BaseAddress is null)
        {
            var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
            _httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
        }
        // The flag is formatted into the path as True or False, for example
        // api/World/GetAllWorld/True.
        returnValue = await _httpClient.GetFromJsonAsync<List<World>>($"api/World/GetAllWorld/{IsIncludeGameplay}");
        return returnValue;
    }

    public async Task<List<World>> GetWorldByGameplayId(int id)
    {
        var returnValue = new List<World>();
        // GetFromJsonAsync throws HttpRequestException on a non-success status, and with no catch
        // here it reaches the caller.
        returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<World>>($"api/World/GetWorldByGameplayId/{id}");
        return returnValue;
    }
}
