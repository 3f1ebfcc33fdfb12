using System.Threading.Tasks;
using ZALVOTRO.Shared;

namespace InterfaceService.Services
{
    public interface IPermissionService
    {
        /// <summary>
        /// Shows a file picker and returns the chosen file as a FileResultModel.
        /// </summary>
        Task<FileResultModel> OpenFilePicker();
    }
}
