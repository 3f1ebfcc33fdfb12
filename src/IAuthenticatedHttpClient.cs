/*
 * Declares one factory method that returns an HttpClient asynchronously.
 */
namespace InterfaceService.Services;

public interface IAuthenticatedHttpClient
{
    Task<HttpClient> CreateClient();
}
