/*
 * Reads authentication state and role, and records a JWT login or a logout.
 */
namespace InterfaceService.Services;

public interface IAuthenticationStateProvider
{
    Task<(bool, string)> GetAuthenticationStateAsync();
    Task<string?> GetRoleAsync();
    Task MarkUserAsAuthenticated(string jwt);
    Task MarkUserAsLoggedOut();
}
