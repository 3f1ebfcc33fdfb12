// Stand-in for the site's sign-in: an AuthenticationStateProvider answering a given user (name
// and role claims), or an anonymous one when no name is given.
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace Stubs.Browser;

public class BrowserAuthenticationStateProvider(string name = null, string role = null) : AuthenticationStateProvider
{
    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var identity = name is null ? new ClaimsIdentity() : new ClaimsIdentity(role is null ? [new Claim(ClaimTypes.Name, name)] : [new Claim(ClaimTypes.Name, name), new Claim(ClaimTypes.Role, role)], "stub");
        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
    }
}
