/*
 * Client-side service for user accounts and roles against the User API. Admin reads and most
 * writes use the authenticated client, and shop sign-up and public reads use the anonymous one.
 * Most calls fill in a missing base address from the _currentUrl environment variable.
 * GetSingleUserByEmail caches each user in local storage for 24 hours under GetSingleUserByEmail-
 * plus the email. The edit, email-change and password-change methods overwrite or clear that entry
 * afterwards, so later lookups do not return a stale user.
 */
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class UserService : IUserService
{
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Decides whether GetSingleUserByEmail may use the local-storage cache.
    /// </summary>
    private readonly IPrerenderService _prerenderService;
    private readonly ILocalStorage _localStorage;
    private readonly IAnonymousHttpClient _anonymousHttpClient;
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;

    public UserService(NavigationManager navigationManager, IPrerenderService prerenderService, ILocalStorage localStorage, IAnonymousHttpClient anonymousHttpClient, IAuthenticatedHttpClient authenticatedHttpClient)
    {
        _navigationManager = navigationManager;
        _prerenderService = prerenderService;
        _localStorage = localStorage;
        _anonymousHttpClient = anonymousHttpClient;
        _authenticatedHttpClient = authenticatedHttpClient;
    }

    public async Task<List<GetRoles>> GetAllRole()
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		var returnValue = new List<GetRoles>();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		returnValue = await _httpClient.GetFromJsonAsync<List<GetRoles>>("api/User/GetAllRole");
		return returnValue;
	}

	public async Task<List<CustomUser>> GetAllUser(bool IsInclude)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		var returnValue = new List<CustomUser>();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// String interpolation writes the boolean into the path as True or False.
		returnValue = await _httpClient.GetFromJsonAsync<List<CustomUser>>($"api/User/GetAllUser/{IsInclude}");
		return returnValue;
	}

	public async Task<List<GetUserRoles>> GetUserRole()
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		var returnValue = new List<GetUserRoles>();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		returnValue = await _httpClient.GetFromJsonAsync<List<GetUserRoles>>("api/User/GetUserRole");
		return returnValue;
	}

    public async Task<List<CustomUser>> GetListUserInAboutPage()
    {
        var returnValue = new List<CustomUser>();
        // Public list read through the anonymous client, with no base-address fallback.
        returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<CustomUser>>("api/User/GetListUserInAboutPage");
        return returnValue;
    }

    //Phần này là phần lấy thông tin user dùng localStorage
    public async Task<CustomUser> GetSingleUserByEmail(string email)
	{
		// Any exception in the lookup is swallowed and an empty CustomUser is returned instead,
		// whether it is an error status from GetFromJsonAsync or a failed storage read.
		try
		{
			CustomUser returnValue = new CustomUser();
			//prerender thì không dùng local storage
			if (_prerenderService.IsPrerendering())
            {
				returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CustomUser>("api/User/GetSingleUserByEmail/" + email);
			}   //Phần này SINGLE
			else
            {
                // Each address gets its own entry because the key is a fixed prefix plus the raw
                // email. EditCustomUser, ChangeUserEmail, ChangeUserPassword and
                // RemoveSingleUserByEmail rebuild this same key and must stay in step with it.
                var key = "GetSingleUserByEmail-" + email;
                int hour = 24;
				var timesetValueCustom = await _localStorage.GetItemTime(key, hour);
				// An age of 24 hours or more counts as expired. A value stored 25 hours ago gives
				// TotalHours of 25, which is at least 24, so the API is called again; one stored 3
				// hours ago is read from storage.
				if ((DateTime.Now - timesetValueCustom).TotalHours >= hour)
				{
					//time lưu quá lâu
					//hoặc null => CallAPI
					returnValue = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<CustomUser>("api/User/GetSingleUserByEmail/" + email);
					// The fresh result is stored with the same 24-hour window, so further calls
					// within a day read it locally.
					await _localStorage.SetItemWithTime(key, returnValue, hour);
				}
				else
                {
					//lưu local
					returnValue = await _localStorage.GetItem<CustomUser>(key);
                }
			}
			return returnValue;
		}
		catch (Exception)
		{
			//lỗi 404 not found
			return new CustomUser();
		}
	}

	public async Task UpdateUserDeck(string userId, int number)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// Both values go into the path, number first and then userId, and the response status is
		// not examined.
		var returnValue = await _httpClient.GetAsync($"api/User/UpdateUserDeck/{number}/{userId}");
	}

	//User
	public async Task<string> AddCustomUser(CustomUser CustomUser)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// The reply body is parsed as a TrackingNumber and its Value returned. The status code is
		// not checked first, so an error body that cannot be read as that type throws during
		// parsing.
		HttpResponseMessage postCall = await _httpClient.PostAsJsonAsync("api/User/AddCustomUser", CustomUser);
		var model = await postCall.Content.ReadFromJsonAsync<TrackingNumber>();
		return model.Value;
	}

	public async Task<string> AddShopCustomUser(CustomUser CustomUser)
	{
		// Shop sign-up posts through the anonymous client, so it needs no signed-in user, and
		// reads the same TrackingNumber reply.
		HttpResponseMessage postCall = await _anonymousHttpClient.CreateAnonymousClient().PostAsJsonAsync("api/User/AddShopCustomUser", CustomUser);
		var model = await postCall.Content.ReadFromJsonAsync<TrackingNumber>();
		return model.Value;
	}

	public async Task EditCustomUser(CustomUser CustomUser)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		
		(await _httpClient.PostAsJsonAsync("api/User/EditCustomUser", CustomUser)).EnsureSuccessStatusCode();
		
		//Phần này là phần lấy thông tin user dùng localStorage
		{
			// The cache is cleared only after EnsureSuccessStatusCode passes, so a failed edit
			// throws and leaves the cached user in place.
			var pathNameLocalStorage = "GetSingleUserByEmail-" + CustomUser.Email;
			// The second key is the data key with -SetTime-24 appended. Blanking both keys and
			// then calling RemoveSingleUserByEmail makes the next GetSingleUserByEmail fetch
			// again.
			var pathNameLocalStorageTime = $"{pathNameLocalStorage}-SetTime-24";
			await _localStorage.SetItem(pathNameLocalStorage, string.Empty);
			await _localStorage.SetItem(pathNameLocalStorageTime, string.Empty);
			await RemoveSingleUserByEmail(CustomUser.Email);
		}
	}

	public async Task ChangeUserEmail(CustomUser CustomUser)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		await _httpClient.PostAsJsonAsync("api/User/ChangeUserEmail", CustomUser);

		//Phần này là phần lấy thông tin user dùng localStorage
		{
			var pathNameLocalStorage = "GetSingleUserByEmail-" + CustomUser.Email;
			// The entry is keyed by the email carried in CustomUser, so after a change it is the
			// new address's entry that is written and then removed.
			await _localStorage.SetItemWithTime(pathNameLocalStorage, CustomUser, 24);
			await RemoveSingleUserByEmail(CustomUser.Email);
		}
	}

	public async Task<GetPostModel> ChangeUserPassword(CustomUser CustomUser)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		HttpResponseMessage postCall = await _httpClient.PostAsJsonAsync("api/User/ChangeUserPassword", CustomUser);

        //Phần này là phần lấy thông tin user dùng localStorage
        {
            // This cache write and removal run before the reply is read, whatever status the
            // password change returned. The caller then gets the GetPostModel parsed from the
            // response body.
            var pathNameLocalStorage = "GetSingleUserByEmail-" + CustomUser.Email;
            await _localStorage.SetItemWithTime(pathNameLocalStorage, CustomUser, 24);
            await RemoveSingleUserByEmail(CustomUser.Email);
        }
        return await postCall.Content.ReadFromJsonAsync<GetPostModel>();
	}

	public async Task DeleteCustomUser(CustomUser CustomUser)
	{
		var _httpClient = await _authenticatedHttpClient.CreateClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		// Deletion is a POST of the whole user, and the cached entry for that email is left as it
		// is.
		var postCall = await _httpClient.PostAsJsonAsync("api/User/DeleteCustomUser", CustomUser);
	}

	public async Task<CustomUserProfile> GetUserProfile(Guid userId)
	{
		var returnValue = new CustomUserProfile();
		// Unlike the other anonymous calls in this class, this one also gets the base-address
		// fallback.
		var _httpClient = _anonymousHttpClient.CreateAnonymousClient();
		if (_httpClient.BaseAddress is null)
		{
			var baseuri = new Uri(Environment.GetEnvironmentVariable("_currentUrl")!);
			_httpClient.BaseAddress = (new Uri(baseuri.GetLeftPart(UriPartial.Authority)));
		}
		returnValue = await _httpClient.GetFromJsonAsync<CustomUserProfile>($"api/User/GetUserProfile/{userId}");
		return returnValue;
	}

    public async Task RemoveSingleUserByEmail(string email)
    {
        //Phần này là phần lấy thông tin user dùng localStorage
        var pathNameLocalStorage = "GetSingleUserByEmail-" + email;
        // The 24 passed here matches the hour value used when the entry was stored with
        // SetItemWithTime.
        await _localStorage.RemoveItem(pathNameLocalStorage, 24);
    }
}
