/*
 * Navigation contract: a route table keyed by string, and a GoTo call.
 */
using System.Collections.Generic;

namespace InterfaceService.Services.Common
{
    public interface INavigationService
    {
        Dictionary<string, string> Routes { get; }
        void GoTo(string location);
    }
}
