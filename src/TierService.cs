/*
 * Provides client access to tier lists and their change logs. Adding, editing, deleting,
 * change-log creation and GetAllTier go through an authenticated client. When that client has no
 * base address, each of these methods sets it from the scheme and authority of the URL in the
 * _currentUrl environment variable before sending. Reading a tier list by gameplay slug uses the
 * anonymous client. Outside prerendering, that read is cached in local storage per slug for one
 * hour; during prerendering it always calls the API. The change-log read goes straight to the API
 * through the anonymous client.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class TierService(
    IAuthenticatedHttpClient httpClient,
    NavigationManager navigationManager,
    ILocalStorage localStorage,
    IPrerenderService prerenderService,
    IAnonymousHttpClient anonymousHttpClient) : ITierService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient = httpClient;
    private readonly NavigationManager _navigationManager = navigationManager;
    private readonly ILocalStorage _localStorage = localStorage;
    private readonly IPrerenderService _prerenderService = prerenderService;
    private readonly IAnonymousHttpClient _anonymousHttpClient = anonymousHttpClient;
    private readonly string BaseUrl = "https://cdn-storage.example/storage/Cdn/TierList/";

    public async Task AddTier(Tier Tier)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        try
        {
            if (client.BaseAddress == null)
            {
                Uri currenturi = new(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currenturi.GetLeftPart(UriPartial.Authority));
            }

            // The response is not checked; an exception is caught below and thrown again, so it
            // reaches the caller.
            await client.PostAsJsonAsync("api/Tier/AddTier", Tier);
        }
        catch (Exception ex)
        {
            string message = ex.Message;
            // A bare throw rethrows the same exception with its original stack trace, so the
            // caller sees the failure unchanged.
            throw;
        }

    }

    /// <summary>
    /// Deletion is sent as a POST carrying the whole Tier as the JSON body, not as an HTTP DELETE.
    /// </summary>
    public async Task DeleteTier(Tier Tier)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        try
        {
            if (client.BaseAddress == null)
            {
                Uri currenturi = new(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currenturi.GetLeftPart(UriPartial.Authority));
            }

            // As in AddTier, a non-success status is not turned into an exception; only failures
            // while sending reach the caller.
            await client.PostAsJsonAsync("api/Tier/DeleteTier", Tier);
        }
        catch (Exception ex)
        {
            string message = ex.Message;
            throw;
        }

    }

    /// <summary>
    /// The change-log entry is posted to the Tier controller, using the same base-address fallback
    /// as the tier write methods.
    /// </summary>
    public async Task CreateChangeLog(BanlistHistoryRequest banlistHistoryRequest)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        try
        {
            if (client.BaseAddress == null)
            {
                Uri currenturi = new(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currenturi.GetLeftPart(UriPartial.Authority));
            }

            await client.PostAsJsonAsync("api/Tier/CreateChangeLog", banlistHistoryRequest);
        }
        catch (Exception ex)
        {
            string message = ex.Message;
            throw;
        }
    }
    public async Task EditTier(Tier Tier)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        try
        {
            if (client.BaseAddress == null)
            {
                Uri currenturi = new(Environment.GetEnvironmentVariable("_currentUrl"));
                client.BaseAddress = new Uri(currenturi.GetLeftPart(UriPartial.Authority));
            }

            // Edits are posted as the full Tier object, so the server receives every field, not
            // only the changed ones.
            await client.PostAsJsonAsync("api/Tier/EditTier", Tier);
        }
        catch (Exception ex)
        {
            string message = ex.Message;
            throw;
        }

    }

    /// <summary>
    /// This call has no try/catch, so request and deserialization errors reach the caller.
    /// </summary>
    public async Task<List<Tier>> GetAllTier(bool IsInclude)
    {
        HttpClient client = await _authenticatedHttpClient.CreateClient();
        List<Tier> returnTier = [];
        if (client.BaseAddress == null)
        {
            Uri currenturi = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(currenturi.GetLeftPart(UriPartial.Authority));
        }

        // The bool is formatted into the route by its ToString, so GetAllTier(true) requests
        // "api/Tier/GetAllTier/True".
        returnTier = await client.GetFromJsonAsync<List<Tier>>($"api/Tier/GetAllTier/{IsInclude}");
        return returnTier;
    }

    public async Task<List<Tier>> GetTierListByGameplaySlug(string slug)
    {
        List<Tier> returnList = [];
        // Prerendering skips local storage entirely and always fetches fresh data.
        if (_prerenderService.IsPrerendering())
        {
            returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Tier>>("api/Tier/GetTierListByGameplaySlug/" + slug).ConfigureAwait(false);
        }
        else
        {
            // The cache key is this prefix plus the slug; slug "rush" gives
            // "GetTierListByGameplaySlug-rush".
            const string key = "GetTierListByGameplaySlug-";
            int hour = 1;
            DateTime time = await _localStorage.GetItemTime(key + slug, hour);
            // The cache counts as expired once its age reaches the hour: stored at 10:00, a call
            // at 10:59 (about 0.98 h) reads the cache, while one at 11:00 (1.0 h) fetches again.
            if ((DateTime.Now - time).TotalHours >= hour)
            {
                returnList = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<Tier>>("api/Tier/GetTierListByGameplaySlug/" + slug).ConfigureAwait(false);
                // The fresh list is stored with its time under the same key, so calls within the
                // next hour take the cached branch.
                await _localStorage.SetItemWithTime(key + slug, returnList, hour);

            }
            else
            {
                // The cached list is deserialized from local storage without contacting the API.
                returnList = await _localStorage.GetItem<List<Tier>>(key + slug).ConfigureAwait(false);
            }

        }
        return returnList;
    }

    public async Task<List<TierlistHistory>> GetTierChangeLog(string gameplay)
    {
        List<TierlistHistory> returnResult = [];
        // Change logs bypass the cache and the authenticated client; each call requests the
        // gameplay's history directly.
        return await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<TierlistHistory>>("api/Tier/GetTierChangeLog/" + gameplay);
    }
}
