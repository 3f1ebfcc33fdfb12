/*
 * Declares a single synchronous factory method that returns an HttpClient.
 */
namespace InterfaceService.Services;

public interface IAnonymousHttpClient
{
    HttpClient CreateAnonymousClient();
}
