// Stand-in for Blazor's NavigationManager in the browser: its creator gives the base address and
// the current page; NavigateTo moves the current page.
using Microsoft.AspNetCore.Components;

namespace Stubs.Browser;

public class BrowserNavigationManager : NavigationManager
{
    public BrowserNavigationManager(string baseUri, string uri)
    {
        Initialize(baseUri, uri);
    }

    protected override void NavigateToCore(string uri, NavigationOptions options)
    {
        Uri = ToAbsoluteUri(uri).ToString();
    }
}
