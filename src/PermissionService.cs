/*
 * Returns fixed answers without prompting the user: camera permission always reports granted, and
 * the file picker always completes with a null result.
 */
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class PermissionService : IPermissionService
    {
        public async Task<bool> AskCameraPermission()
        {
            return true;
        }

        public Task<FileResultModel> OpenFilePicker()
        {
            return Task.FromResult<FileResultModel>(null);
        }
    }
}
