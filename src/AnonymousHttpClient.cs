/*
 * Builds HttpClient instances for calls that carry no user credentials. Each call takes the named
 * no-authentication client from the factory. If that client has no base address, one is derived
 * from the _currentUrl environment variable. A value that exactly matches an entry in the fixed
 * list is kept whole. Any other value is cut down to scheme, host and port, falling back to a
 * fixed host if that cut fails. Last, on a mobile page that IsSelroRel() matches, the base address
 * is overwritten with the mobile root even when the factory had already set one.
 */
using Microsoft.AspNetCore.Components;
using System;
using ZENRETIA2.Shared.Extension;
using System.Net.Http;
using ZENRETIA2.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using System.Text.Json;
using Grpc.Core;
using static ZENRETIA2.Shared.gRPCService.DeckArchetypeService;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using static ZENRETIA2.Shared.gRPCService.V3.DeckArchetypeServiceV3;
using System.Net.Http.Json;

namespace InterfaceService.Services
{
    /// <summary>
    /// Holds no per-call state of its own, so every CreateAnonymousClient call repeats the address
    /// logic against the current navigation URI.
    /// </summary>
    public class AnonymousHttpClient : IAnonymousHttpClient
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly NavigationManager NavigationManager;

        public AnonymousHttpClient(IHttpClientFactory clientFactory, NavigationManager navigationManager)
        {
            _clientFactory = clientFactory;
            this.NavigationManager = navigationManager;
        }
        public HttpClient CreateAnonymousClient()
        {
            // The name must match a client registered with the factory. BaseAddress is only filled
            // in below when that registration left it empty.
            var client = _clientFactory.CreateClient("ZENRETIA2.NoAuthenticationClient");
            if (client.BaseAddress == null)
            {
                // new Uri throws if the variable is unset or is not an absolute URI, so this
                // method depends on _currentUrl being set before any client is requested.
                var originalstring = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                // The comparison is exact on the original string, trailing slash included. A
                // listed address written without its slash does not match and takes the trimming
                // path instead.
                if (originalstring.OriginalString != "https://localhost:44347/" && originalstring.OriginalString != "https://www.dradanex.com/" && originalstring.OriginalString != "https://dradanex.com/" && originalstring.OriginalString != "https://cardsite-one.example/" && originalstring.OriginalString != "https://cardsite-two.example/" && originalstring.OriginalString != "https://dradanex.azurewebsites.net/" && originalstring.OriginalString != "https://dradanex-test.azurewebsites.net/" && originalstring.OriginalString != "https://selrorel.azurewebsites.net/" && originalstring.OriginalString != "https://www.selrorel.com/" && originalstring.OriginalString != "https://selrorel.com/")
                {
                    try
                    {
                        // GetLeftPart(UriPartial.Authority) keeps scheme, host and port and drops
                        // path, query and fragment. A page address with a deep path therefore
                        // becomes a root address that relative API paths can resolve against.
                        originalstring = new Uri(originalstring.GetLeftPart(UriPartial.Authority));
                    }
                    catch (UriFormatException)
                    {
                        // Fallback host used when the trimmed authority cannot be parsed back into
                        // a Uri.
                        originalstring = new Uri("https://dradanex.com");
                    }
                }
                if (originalstring == null)
                {
                    originalstring = new Uri("https://dradanex.com");
                }
                // The address is applied only to the client returned from this call.
                client.BaseAddress = originalstring;
            }
            // On a mobile selrorel page the base address is replaced with the mobile root; the
            // trailing slash keeps relative paths under /mobile/.
            if (!NavigationManager.Uri.IsNotMobile())
            {
                if (NavigationManager.Uri.IsSelroRel())
                {
                    var originalstring = new Uri("https://selrorel.com/mobile/");
                    client.BaseAddress = originalstring;
                }
            }


            return client;
        }

    }
}
