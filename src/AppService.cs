/*
 * Answers app queries with constants: a fixed download address, and a version check that reports a
 * match without any network call.
 */
using InterfaceService.Services;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services
{
    public class AppService : IAppService
    {
        public AppService()
        {
        }
        public string GetAppDownloadUrl()
        {
           return "https://dradanex.com/";
        }
        /// <summary>
        /// Always completes with true, so callers that compare versions never see a mismatch.
        /// </summary>
        public async Task<bool> IsTheSameVersion()
        {
            return true;
        }
    }
}
