/*
 * A single synchronous method that turns a URL string into a prepared one.
 */
namespace InterfaceService.Services
{
    public interface IUploadService
    {
        public string PrepareUrl(string url);
    }
}
