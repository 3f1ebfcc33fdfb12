using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class PermissionService : IPermissionService
    {
        /// <summary>
        /// Camera permission is always reported as granted here.
        /// </summary>
        public async Task<bool> AskCameraPermission()
        {
            return true;
        }

        public Task<FileResultModel> OpenFilePicker()
        {
            // This returns a null Task rather than a Task holding null.
            return null;
        }
    }
}
