/*
 * Registration falls into three groups: network clients built on the single server address,
 * browser services, and the library's services. The environment variable _currentUrl must be set
 * before the call, because it is read once here to build the NavigationManager. The handler
 * factory is called separately for the named client, for each scoped HttpClient and for the gRPC
 * channel. These therefore share no handler unless the factory returns the same instance. The
 * collection is returned for chaining.
 */
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using InterfaceService.Services;
using InterfaceService.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Stubs.Browser;
using ZENRETIA2.Shared.gRPCService;
using ZENRETIA2.Shared.gRPCService.V3;
using ZENRETIA2.Shared.gRPCService.V4;

namespace Example;

/// <summary>
/// Wires the library as the site's client program does: the HTTP clients and the gRPC-Web channel
/// on the server's address, the browser (stand-ins here), and the library's classes against their
/// interfaces.
/// </summary>
public static class SiteWiring
{
    public static IServiceCollection AddInterfaceService(this IServiceCollection services, Uri server, Func<HttpMessageHandler> handler)
    {
        // The named client gets the server as its BaseAddress. IHttpClientFactory calls the
        // factory whenever it builds a new handler pipeline, so the factory should return a fresh
        // handler each time.
        services.AddHttpClient("ZENRETIA2.NoAuthenticationClient", client => client.BaseAddress = server).ConfigurePrimaryHttpMessageHandler(handler);
        // This plain HttpClient is created once per scope with no BaseAddress, so sending a
        // relative URI on it throws InvalidOperationException.
        services.AddScoped(_ => new HttpClient(handler()));
        // A single channel serves all eight gRPC clients below. GrpcWebHandler turns the calls
        // into gRPC-Web, and Version11 sends them as HTTP/1.1 requests.
        var channel = GrpcChannel.ForAddress(server, new GrpcChannelOptions { HttpHandler = new GrpcWebHandler(handler()) { HttpVersion = System.Net.HttpVersion.Version11 } });
        // These generated clients all hold the same channel, so they share its connections.
        services.AddSingleton(new GameplayTypeService.GameplayTypeServiceClient(channel));
        services.AddSingleton(new DeckArchetypeService.DeckArchetypeServiceClient(channel));
        services.AddSingleton(new DeckArchetypeServiceV3.DeckArchetypeServiceV3Client(channel));
        services.AddSingleton(new CardServiceV4.CardServiceV4Client(channel));
        services.AddSingleton(new ZENRETIA2.Shared.gRPCService.ComboService.ComboServiceClient(channel));
        services.AddSingleton(new ZENRETIA2.Shared.gRPCService.EntityCommentService.EntityCommentServiceClient(channel));
        services.AddSingleton(new ZENRETIA2.Shared.gRPCService.GuideService.GuideServiceClient(channel));
        services.AddSingleton(new MenuSelectionService.MenuSelectionServiceClient(channel));

        services.AddSingleton<IJSRuntime, BrowserJSRuntime>();
        // A missing _currentUrl makes new Uri throw ArgumentNullException, which is why the
        // variable must be set before this method runs.
        var page = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
        services.AddSingleton<NavigationManager>(new BrowserNavigationManager(new Uri(page, "/").ToString(), page.ToString()));
        services.AddSingleton<AuthenticationStateProvider>(new BrowserAuthenticationStateProvider());
        services.AddLogging();
        services.AddSingleton<ComponentStatePersistenceManager>();
        // The manager's State is registered on its own so that BlazorPersistentComponentState can
        // take PersistentComponentState in its constructor. Both registrations resolve to the one
        // manager's object.
        services.AddSingleton(sp => sp.GetRequiredService<ComponentStatePersistenceManager>().State);
        services.AddHttpContextAccessor();

        // The library's services are scoped, so within one scope they share one instance of each
        // dependency. Resolved from the root provider, they live as long as that provider.
        services.AddScoped<IAnonymousHttpClient, AnonymousHttpClient>();
        services.AddScoped<IAuthenticatedHttpClient, BlazorWASMAuthenticatedHttpClient>();
        services.AddScoped<IAuthenticationStateProvider, BlazorAuthenticationStateProvider>();
        services.AddScoped<IPersistentComponentState, BlazorPersistentComponentState>();
        services.AddScoped<ILocalStorage, LocalStorage>();
        services.AddScoped<IPrerenderService, PrerenderService>();
        services.AddScoped<IClipboardService, ClipboardService>();
        services.AddScoped<IImageService, ImageService>();
        services.AddScoped<IShoppingCart, ShoppingCart>();
        services.AddScoped<IUploadService, UploadService>();
        services.AddScoped<IAppService, AppService>();
        services.AddScoped<IPermissionService, PermissionService>();
        services.AddScoped<IGameplayService, GameplayService>();
        services.AddScoped<IMenuService, MenuService>();
        services.AddScoped<IWorldService, WorldService>();
        services.AddScoped<ICharacterService, CharacterService>();
        services.AddScoped<IVideoGameplayService, VideoGameplayService>();
        services.AddScoped<ITranslateInstruction, TranslateInstruction>();
        services.AddScoped<ILeaderBoardService, LeaderBoardService>();
        services.AddScoped<IGeneralService, GeneralService>();
        services.AddScoped<ICardService, CardService>();
        services.AddScoped<ICardSuggestionService, GetCardSuggestion>();
        services.AddScoped<IRullingService, RullingService>();
        services.AddScoped<IBanlistHistoryService, BanlistHistoryService>();
        services.AddScoped<ITournamentBanlistService, TournamentBanlistService>();
        services.AddScoped<IStatisticsService, StatisticsService>();
        services.AddScoped<IDeckService, DeckService>();
        services.AddScoped<ITopDeckService, TopDeckService>();
        services.AddScoped<IArchetypeService, ArchetypeService>();
        services.AddScoped<IBoxService, BoxService>();
        services.AddScoped<IComboService, InterfaceService.Services.ComboService>();
        services.AddScoped<IEntityCommentService, InterfaceService.Services.EntityCommentService>();
        services.AddScoped<IPDFService, PDFService>();
        services.AddScoped<IBlogService, BlogService>();
        services.AddScoped<IGuideService, InterfaceService.Services.GuideService>();
        services.AddScoped<ITierService, TierService>();
        services.AddScoped<ITournamentService, TournamentService>();
        services.AddScoped<ITournamentStatisticsService, TournamentStatisticsService>();
        services.AddScoped<IUserService, UserService>();
        services.AddScoped<ISlugService, SlugService>();
        return services;
    }
}
