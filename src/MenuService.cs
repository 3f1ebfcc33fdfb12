/*
 * Manages menu selections, reaching the server through two kinds of transport. Add, edit, delete
 * and list calls go as REST requests over an authenticated HttpClient, whose base address falls
 * back to the "_currentUrl" environment variable. Menu lookups by gameplay slug and hot-menu
 * lookups choose a transport per call. While prerendering they use anonymous REST and convert the
 * result to MenuSelectionV2. When the current page address passes IsSelroRel they use a gRPC-Web
 * client built in the constructor for a fixed partner address. Otherwise they use the injected
 * gRPC client.
 */
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;
using ZENRETIA2.Shared.Extension;
using ZENRETIA2.Shared.gRPCService;
using static ZENRETIA2.Shared.gRPCService.MenuSelectionService;

namespace InterfaceService.Services;

public class MenuService : IMenuService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;
    private readonly ILocalStorage _localStorage;
    private readonly IPrerenderService _prerenderService;
    private readonly IAnonymousHttpClient _anonymousHttpClient;
    private readonly MenuSelectionServiceClient _menuSelectionServiceClient;
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Built once per service instance in the constructor, not injected, so its channel and handler
    /// live as long as this service.
    /// </summary>
    private readonly MenuSelectionServiceClient _selrorelMenuSelectionServiceClient;

    public MenuService(IAuthenticatedHttpClient httpClient, ILocalStorage localStorage,
        IPrerenderService prerenderService, IAnonymousHttpClient anonymousHttpClient,
        MenuSelectionServiceClient menuSelectionServiceClient,
        NavigationManager navigationManager)
    {
        _authenticatedHttpClient = httpClient;
        _localStorage = localStorage;
        _prerenderService = prerenderService;
        _anonymousHttpClient = anonymousHttpClient;
        _menuSelectionServiceClient = menuSelectionServiceClient;
        _navigationManager = navigationManager;

        // A second gRPC-Web channel to a fixed partner address, used when the current page address
        // passes IsSelroRel.
        var handler = new GrpcWebHandler(new HttpClientHandler());
        var selrorelChannel = GrpcChannel.ForAddress("https://partner-site.example/", new GrpcChannelOptions
        {
            HttpHandler = handler,
        });
        _selrorelMenuSelectionServiceClient = new MenuSelectionServiceClient(selrorelChannel);
    }
    readonly string BaseUrl = "https://cdn.example/storage/Cdn/Menu/";

    public async Task AddMenuSelection(MenuSelection MenuSelection)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        if (client.BaseAddress == null)
        {
            // If the variable is unset the Uri constructor receives null and throws, so this
            // fallback relies on the variable being set.
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        // A failed add, edit or delete throws here.
        (await client.PostAsJsonAsync($"api/Menu/AddMenuSelection", MenuSelection)).EnsureSuccessStatusCode();
    }
    public async Task EditMenuSelection(MenuSelection MenuSelection)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        (await client.PostAsJsonAsync($"api/Menu/EditMenuSelection", MenuSelection)).EnsureSuccessStatusCode();
    }
    public async Task DeleteMenuSelection(MenuSelection MenuSelection)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        (await client.PostAsJsonAsync($"api/Menu/DeleteMenuSelection", MenuSelection)).EnsureSuccessStatusCode();
    }
    public async Task<List<MenuSelection>> GetAllMenu(bool IsIncludeGameplay)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        List<MenuSelection> menus = new();
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        // A bool interpolates as "True", so including gameplay requests
        // "api/Menu/GetAllMenu/True"; otherwise the route has no trailing segment.
        if (IsIncludeGameplay)
        {
            menus = await client.GetFromJsonAsync<List<MenuSelection>>($"api/Menu/GetAllMenu/{IsIncludeGameplay}");
        }
        else
        {
            menus = await client.GetFromJsonAsync<List<MenuSelection>>($"api/Menu/GetAllMenu");
        }


        return menus;
    }

    public async Task<List<MenuSelectionV2>> GetMenuByGameplaySlug(string slug)
    {
        IList<MenuSelectionV2> response = new List<MenuSelectionV2>();
        // Prerendering is checked first, so the REST path wins even when the page address would
        // pass IsSelroRel.
        if (_prerenderService.IsPrerendering())
        {
            var data = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<MenuSelection>>("api/Menu/GetMenuByGameplaySlug/" + slug).ConfigureAwait(continueOnCapturedContext: false);
            // The REST route returns the older MenuSelection shape, and ConvertToV2 maps it to
            // MenuSelectionV2 so all three branches yield the same element type.
            response = data.ConvertToV2();
        }
        else if (_navigationManager.Uri.IsSelroRel())
        {
            // The page address from NavigationManager decides between the partner channel and the
            // injected client; both send the same RequestMenu carrying only the slug.
            response = (await _selrorelMenuSelectionServiceClient.GetMenuByGameplaySlugAsync(new RequestMenu { Slug = slug })).Menus;
        }
        else
        {
            response = (await _menuSelectionServiceClient.GetMenuByGameplaySlugAsync(new RequestMenu { Slug = slug })).Menus;
        }
        // ToList copies the IList, whether it is the REST conversion or the gRPC Menus collection,
        // into the List<T> the interface returns.
        return response.ToList();
    }
    public async Task<List<MenuSelectionV2>> GetHotMenu(string slug)
    {
        IList<MenuSelectionV2> response = new List<MenuSelectionV2>();
        // Branch order and transports mirror GetMenuByGameplaySlug and differ only in the REST
        // route and the gRPC method called.
        if (_prerenderService.IsPrerendering())
        {
            var data = await _anonymousHttpClient.CreateAnonymousClient().GetFromJsonAsync<List<MenuSelection>>("api/Menu/GetHotMenu/" + slug).ConfigureAwait(continueOnCapturedContext: false);
            response = data.ConvertToV2();
        }
        else if (_navigationManager.Uri.IsSelroRel())
        {
            response = (await _selrorelMenuSelectionServiceClient.GetHotMenuAsync(new RequestMenu { Slug = slug })).Menus;
        }
        else
        {
            response = (await _menuSelectionServiceClient.GetHotMenuAsync(new RequestMenu { Slug = slug })).Menus;
        }
        return response.ToList();

    }
}
