/*
 * Reports whether the current user is signed in, with their email or name, and finds their role.
 * Both queries first try to take the "AuthUserInfo" entry from persistent component state, and use
 * the injected provider's live authentication state only when that entry is absent or empty.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components;
using System.Security.Claims;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class BlazorAuthenticationStateProvider : IAuthenticationStateProvider
    {
        private readonly AuthenticationStateProvider _authenticationStateProvider;
        private readonly PersistentComponentState _persistentComponentState;

        public BlazorAuthenticationStateProvider(AuthenticationStateProvider authenticationStateProvider,
        PersistentComponentState persistentComponentState)
        {
            _authenticationStateProvider = authenticationStateProvider;
            _persistentComponentState = persistentComponentState;
        }

        public async Task<(bool, string)> GetAuthenticationStateAsync()
        {
            // Taking the entry removes it from this state instance, so only the first of this
            // method and GetRoleAsync to ask receives it, and the other reads the live state.
            if(_persistentComponentState.TryTakeFromJson<AuthUserInfo>("AuthUserInfo", out var persistedUserInfo))
            {
                if(persistedUserInfo != null)
                {
                    // A persisted copy yields its Email as the name, while the live path below
                    // yields Identity.Name instead.
                    return (true, persistedUserInfo.Email);
                }
            }

            var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            if (authState.User.Identity == null || !authState.User.Identity.IsAuthenticated)
                return (false, null);
            else
                return (true, authState.User.Identity.Name);
        }

        public async Task<string> GetRoleAsync()
        {
            if (_persistentComponentState.TryTakeFromJson<AuthUserInfo>("AuthUserInfo", out var persistedUserInfo))
            {
                if(persistedUserInfo?.Role != null)
                {
                    return persistedUserInfo.Role;
                }
            }

            var authState = await _authenticationStateProvider.GetAuthenticationStateAsync();

            ClaimsPrincipal claimsPrincipal = authState.User;

            if (authState.User.Identity == null || !authState.User.Identity.IsAuthenticated)
                return null;

            // Picks the first claim whose type, ignoring case, contains "role", so a user with
            // several role claims reports only the first; if no such claim exists, the result is
            // null.
            var value = claimsPrincipal.FindFirst(c => c.Type.ToLower().Contains("role"))?.Value;
            return value;
        }

        public async Task MarkUserAsAuthenticated(string jwt)
        {

        }

        public async Task MarkUserAsLoggedOut()
        {

        }
    }
}
