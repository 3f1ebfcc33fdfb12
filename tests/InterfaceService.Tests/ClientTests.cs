/*
 * Checks which base address the anonymous and signed-in HTTP clients use, and when
 * PrerenderService reports prerendering. The address depends on the _currentUrl environment
 * variable, the named client's configured BaseAddress and the page the BrowserNavigationManager
 * shows. Each case sets these before it creates the client it checks. The variable is
 * process-wide, so a case that depends on it sets it immediately before use.
 */
using InterfaceService.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Browser;

namespace InterfaceService.Tests;

public class ClientTests
{
    /// <summary>
    /// Builds an AnonymousHttpClient over a fresh "ZENRETIA2.NoAuthenticationClient" registration,
    /// whose BaseAddress may be null. It returns the address the resulting client ends up with for
    /// the given _currentUrl and page.
    /// </summary>
    private static string AnonymousBase(string currentUrl, string page = "https://x.example/", Uri baseAddress = null)
    {
        Environment.SetEnvironmentVariable("_currentUrl", currentUrl);
        var services = new ServiceCollection();
        services.AddHttpClient("ZENRETIA2.NoAuthenticationClient", client => client.BaseAddress = baseAddress);
        var factory = services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        return new AnonymousHttpClient(factory, new BrowserNavigationManager(page, page)).CreateAnonymousClient().BaseAddress.ToString();
    }

    [Fact]
    public void AnonymousClientBaseAddress()
    {
        using (var site = new Site())
        {
            // Inside a Site the anonymous client uses the site's own server address.
            Assert.Equal(site.Factory.Server.BaseAddress, site.Get<IAnonymousHttpClient>().CreateAnonymousClient().BaseAddress);
        }
        // A configured BaseAddress takes precedence over _currentUrl.
        Assert.Equal("http://server.example/", AnonymousBase("http://other.example/page", baseAddress: new Uri("http://server.example/")));
        Assert.Equal("https://dradanex.com/", AnonymousBase("https://dradanex.com/"));
        Assert.Equal("http://127.0.0.1:5080/", AnonymousBase("http://127.0.0.1:5080/decks/1"));
        // Only the path is cut, also where it stands in the host too, or is a bare slash.
        Assert.Equal("http://a/", AnonymousBase("http://a/a"));
        Assert.Equal("http://127.0.0.1:5080/", AnonymousBase("http://127.0.0.1:5080/"));
        // A page under /mobile/ adds "mobile/" to the base, while the plain deck page does not.
        Assert.Equal("https://selrorel.com/", AnonymousBase("https://selrorel.com/", "https://selrorel.com/deck"));
        Assert.Equal("https://selrorel.com/mobile/", AnonymousBase("https://selrorel.com/", "https://selrorel.com/mobile/deck"));
    }

    [Fact]
    public async Task SignedInClientBaseAddress()
    {
        var navigation = new BrowserNavigationManager("https://selrorel.com/", "https://selrorel.com/deck");
        var signedIn = new BlazorWASMAuthenticatedHttpClient(new HttpClient(), navigation);
        Environment.SetEnvironmentVariable("_currentUrl", "https://portal.example/");
        // The first CreateClient takes its address from _currentUrl.
        Assert.Equal("https://portal.example/", (await signedIn.CreateClient()).BaseAddress.ToString());
        Environment.SetEnvironmentVariable("_currentUrl", "http://127.0.0.1:5080/home");
        // The variable has changed, yet the same client keeps its first address.
        Assert.Equal("https://portal.example/", (await signedIn.CreateClient()).BaseAddress.ToString());
        navigation.NavigateTo("https://selrorel.com/mobile/deck");
        // A mobile page switches that same client to a fixed mobile address instead of the kept
        // one.
        Assert.Equal("https://duelsite.example/mobile/", (await signedIn.CreateClient()).BaseAddress.ToString());

        navigation.NavigateTo("https://selrorel.com/deck");
        // A new client on a non-mobile page reads the current variable and cuts the path, just as
        // the anonymous client does.
        Assert.Equal("http://127.0.0.1:5080/", (await new BlazorWASMAuthenticatedHttpClient(new HttpClient(), navigation).CreateClient()).BaseAddress.ToString());
        Environment.SetEnvironmentVariable("_currentUrl", "http://a/a");
        Assert.Equal("http://a/", (await new BlazorWASMAuthenticatedHttpClient(new HttpClient(), navigation).CreateClient()).BaseAddress.ToString());
        Environment.SetEnvironmentVariable("_currentUrl", "http://127.0.0.1:5080/");
        Assert.Equal("http://127.0.0.1:5080/", (await new BlazorWASMAuthenticatedHttpClient(new HttpClient(), navigation).CreateClient()).BaseAddress.ToString());

        // A mobile page's shared client keeps working after its first request.
        using var site = new Site(page: "https://selrorel.com/mobile/deck");
        // A real request is sent first, then the address is read again, to check that the request
        // does not reset it.
        var shared = site.Get<IAuthenticatedHttpClient>();
        await (await shared.CreateClient()).GetAsync("api/Gameplay/GetAllGamePlay");
        Assert.Equal("https://duelsite.example/mobile/", (await shared.CreateClient()).BaseAddress.ToString());
    }

    /// <summary>
    /// Lets a test mark the response as already started.
    /// </summary>
    private class StartedResponse : HttpResponseFeature
    {
        public override bool HasStarted => true;
    }

    /// <summary>
    /// Builds a request context with the given path and query, optionally marks the response as
    /// started, and asks a new PrerenderService.
    /// </summary>
    private static bool Prerendering(string path, string query, bool started = true)
    {
        var context = new DefaultHttpContext();
        if (started)
        {
            context.Features.Set<IHttpResponseFeature>(new StartedResponse());
        }
        context.Request.Path = path;
        context.Request.QueryString = new QueryString(query);
        return new PrerenderService(new HttpContextAccessor { HttpContext = context }).IsPrerendering();
    }

    [Fact]
    public void PrerenderDetection()
    {
        // No accessor, or an accessor with no context, means not prerendering.
        Assert.False(new PrerenderService(null).IsPrerendering());
        Assert.False(new PrerenderService(new HttpContextAccessor()).IsPrerendering());
        // A response that has not started counts as prerendering even on an api path. Once it has
        // started, an api path counts only with _blazor in it, while a page path counts.
        Assert.True(Prerendering("/api/Deck", "", started: false));
        Assert.True(Prerendering("/api/_blazor", "?id=1"));
        Assert.True(Prerendering("/deck/1", ""));
        Assert.False(Prerendering("/api/Deck/1", ""));
    }
}
