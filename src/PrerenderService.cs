/*
 * Decides from the current HttpContext whether the component is prerendering, which MenuService
 * uses to pick REST over gRPC.
 */
using Microsoft.AspNetCore.Http;

namespace InterfaceService.Services;

public class PrerenderService : IPrerenderService
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    public PrerenderService(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }
    public bool IsPrerendering()
    {
        // Without an accessor, a context or a response there is no request to inspect, so the
        // answer is false.
        if (_httpContextAccessor == null)
        {
            return false;
        }
        if (_httpContextAccessor.HttpContext == null)
        {
            return false;
        }
        if (_httpContextAccessor.HttpContext.Response == null)
        {
            return false;
        }
        // A started response on a "/_blazor" path whose query carries "?id=" counts as
        // prerendering.
        if (_httpContextAccessor.HttpContext.Response.HasStarted && _httpContextAccessor?.HttpContext?.Request?.Path.Value?.Contains("/_blazor") == true &&
                                                                                _httpContextAccessor?.HttpContext?.Request?.QueryString.Value?.Contains("?id=") == true)
        {
            return true;
        }

        // A started response on any path not containing "/api/", in any letter case, also counts.
        // A null path makes the comparison false and falls through to the last check.
        if (_httpContextAccessor.HttpContext.Response.HasStarted && _httpContextAccessor?.HttpContext?.Request?.Path.Value?.Contains("/api/", System.StringComparison.OrdinalIgnoreCase) == false)

        {
            return true;
        }
        // A response not yet started returns true; a started one that reached here, on an API path
        // or a null path, returns false.
        return !_httpContextAccessor.HttpContext.Response.HasStarted;

    }
}
