using ApiServer;
using Example;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Stubs.Browser;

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

    public Site(string page = "http://localhost/home")
    {
        Environment.SetEnvironmentVariable("_currentUrl", page);
        Services = new ServiceCollection().AddInterfaceService(Factory.Server.BaseAddress, () => Factory.Server.CreateHandler()).BuildServiceProvider();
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
