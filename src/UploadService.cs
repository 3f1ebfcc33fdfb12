
/*
 * Removes every forward slash from a URL, so a/b/c becomes abc.
 */
namespace InterfaceService.Services
{
	public class UploadService : IUploadService
	{
		public string PrepareUrl(string url)
		{
			return url.Replace("/", string.Empty);
		}
	}
}
