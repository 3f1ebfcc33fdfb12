using System.Net;
using ApiServer;
using Example;
using InterfaceService.Services;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Stubs.Browser;
using ZENRETIA2.Shared;

// The tests set _currentUrl, a process-wide variable, so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InterfaceService.Tests;

/// <summary>
/// One site for one test: the stand-in server in memory, and the library wired on it as the
/// example wires it, with the browser stand-ins.
/// </summary>
public sealed class Site : IDisposable
{
    public WebApplicationFactory<Program> Factory { get; } = new();
    public ServiceProvider Services { get; }

    /// <summary>
    /// The server runs in memory, or with loopback on a real port of 127.0.0.1 for code that makes
    /// its own HttpClient; the page is the server's /home unless one is given.
    /// </summary>
    public Site(bool loopback = false, string page = null)
    {
        Uri server;
        Func<HttpMessageHandler> handler;
        if (loopback)
        {
            Factory.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
            Factory.StartServer();
            server = new Uri(Factory.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/");
            handler = () => new BrowserNetworkHandler(server);
        }
        else
        {
            server = Factory.Server.BaseAddress;
            handler = () => Factory.Server.CreateHandler();
        }
        Environment.SetEnvironmentVariable("_currentUrl", page ?? new Uri(server, "home").ToString());
        Services = new ServiceCollection().AddInterfaceService(server, handler).BuildServiceProvider();
    }

    /// <summary>
    /// A site whose server holds one gameplay: Speed Duel, Id 1, slug speed-duel.
    /// </summary>
    public static async Task<Site> SpeedDuel()
    {
        var site = new Site();
        await site.Get<IGameplayService>().AddGameplay(new GameplayType { Name = "Speed Duel", Slug = "speed-duel" });
        return site;
    }

    public Store Store => Factory.Services.GetRequiredService<Store>();
    public BrowserJSRuntime Browser => (BrowserJSRuntime)Get<IJSRuntime>();

    public T Get<T>() => Services.GetRequiredService<T>();

    /// <summary>
    /// From here on the page is prerendered on the server: an HttpContext whose response has not
    /// started.
    /// </summary>
    public void Prerender() => Get<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();

    public void Dispose()
    {
        Services.Dispose();
        Factory.Dispose();
    }
}
