/*
 * Declares an asynchronous version comparison and a synchronous download URL lookup.
 */
namespace InterfaceService.Services;

public interface IAppService
{
    Task<bool> IsTheSameVersion();
    string GetAppDownloadUrl();
}
