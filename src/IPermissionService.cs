/*
 * Opens a file picker asynchronously and yields the choice as a FileResultModel.
 */
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public interface IPermissionService
    {
        Task<FileResultModel> OpenFilePicker();
    }
}
