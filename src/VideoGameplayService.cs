/*
 * Client-side service for gameplay videos against the VideoGameplay API. Add, edit and delete post
 * the video as JSON through the authenticated client, as do the admin and per-user reads. Each of
 * these fills in a missing base address from the _currentUrl environment variable. The three
 * public reads use the anonymous client, and when IsNotIphone is false for the navigation base URI
 * they send no request and return an empty list. GetVideoGameplayByDeckId also waits synchronously
 * for its request during prerendering instead of awaiting it.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class VideoGameplayService : IVideoGameplayService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
    private readonly IAnonymousHttpClient _anonymousHttpClient;
    /// <summary>
    /// Supplies the BaseUri passed to IsNotIphone; this class uses it for nothing else.
    /// </summary>
    private readonly NavigationManager _navigationManager;
    private readonly IPrerenderService _prerenderService;

    public VideoGameplayService(IAuthenticatedHttpClient httpClient, IAnonymousHttpClient anonymousHttpClient, NavigationManager navigationManager, IPrerenderService prerenderService)
    {
        _authenticatedHttpClient = httpClient;
        _anonymousHttpClient = anonymousHttpClient;
        _navigationManager = navigationManager;
        _prerenderService = prerenderService;
    }

    public async Task AddVideoGameplay(VideoGameplay VideoGameplay)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// The post's status is not checked, so a server-side rejection does not throw.
		await _httpClient.PostAsJsonAsync("api/VideoGameplay/AddVideoGameplay", VideoGameplay);
	}

	public async Task DeleteVideoGameplay(VideoGameplay VideoGameplay)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		await _httpClient.PostAsJsonAsync("api/VideoGameplay/DeleteVideoGameplay", VideoGameplay);
	}

	public async Task EditVideoGameplay(VideoGameplay VideoGameplay)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		await _httpClient.PostAsJsonAsync("api/VideoGameplay/EditVideoGameplay", VideoGameplay);
	}

	public async Task<List<VideoGameplay>> GetVideoGameplayByArchetypeGameplay(string Archetype, string Gameplay)
	{
		var returnValue = new List<VideoGameplay>();
		// IsNotIphone is called on the base URI string. When it returns false, the empty list
		// created above is returned unchanged and nothing is sent.
		if (_navigationManager.BaseUri.IsNotIphone())
        {
			// Archetype and Gameplay are joined into the path as given, in that order, separated
			// by a slash.
			returnValue = await (_anonymousHttpClient.CreateAnonymousClient()).GetFromJsonAsync<List<VideoGameplay>>("api/VideoGameplay/GetVideoGameplayByArchetypeGameplay/" + Archetype + "/" + Gameplay);
		}
		return returnValue;
	}

	public async Task<List<VideoGameplay>> GetAllVideoGameplayByArchetypeGameplay(string Archetype, string Gameplay)
	{
		var returnValue = new List<VideoGameplay>();
		if (_navigationManager.BaseUri.IsNotIphone())
		{
			// Same gate and route shape as the method above, but calling the GetAll variant of the
			// endpoint.
			returnValue = await (_anonymousHttpClient.CreateAnonymousClient()).GetFromJsonAsync<List<VideoGameplay>>("api/VideoGameplay/GetAllVideoGameplayByArchetypeGameplay/" + Archetype + "/" + Gameplay);
		}
		return returnValue;
	}

	public async Task<List<VideoGameplay>> GetVideoGameplayByDeckId(int id)
    {
        var returnValue = new List<VideoGameplay>();
        if (_navigationManager.BaseUri.IsNotIphone())
        {
			HttpClient _httpClient = _anonymousHttpClient.CreateAnonymousClient();
			// While prerendering, the request runs on a thread-pool task and this thread blocks on
			// its result, so the method finishes synchronously. Otherwise the request is awaited
			// normally.
			if (_prerenderService.IsPrerendering())
            {
				// GetAwaiter().GetResult() rethrows the original exception rather than wrapping it
				// in an AggregateException.
				returnValue = Task.Run(() => _httpClient.GetFromJsonAsync<List<VideoGameplay>>($"api/VideoGameplay/GetVideoGameplayByDeckId/{id}")).GetAwaiter().GetResult();
			}
			else
            {
				returnValue = await _httpClient.GetFromJsonAsync<List<VideoGameplay>>($"api/VideoGameplay/GetVideoGameplayByDeckId/{id}");
			}
		}
        return returnValue;
	}

	//Trang admin
	public async Task<List<VideoGameplay>> GetAllVideoGameplay(bool IsInclude)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		var returnValue = new List<VideoGameplay>();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// IsInclude appears in the path as True or False.
		returnValue = await _httpClient.GetFromJsonAsync<List<VideoGameplay>>($"api/VideoGameplay/GetAllVideoGameplay/{IsInclude}");
		return returnValue;
	}

	//VideoGameplay
	public async Task<List<VideoGameplay>> GetVideoGameplayByUserId(string UserId)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		var returnValue = new List<VideoGameplay>();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// UserId is appended to the path exactly as given.
		returnValue = await _httpClient.GetFromJsonAsync<List<VideoGameplay>>("api/VideoGameplay/GetVideoGameplayByUserId/" + UserId);
		return returnValue;
	}
}
