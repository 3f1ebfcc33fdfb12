/*
 * Hands out one shared HttpClient whose base address is set on first use from the "_currentUrl"
 * environment variable. A value matching one of the fixed known site roots is used whole. Any
 * other value is cut to scheme, host and port, and a fixed default root is used if that cut fails.
 * On every call, a mobile page whose navigation URI passes IsSelroRel switches the base address to
 * a fixed mobile root.
 */
using Microsoft.Extensions.Options;
using System;
using System.Net.Http.Headers;
using ZENRETIA2.Shared;
using Microsoft.AspNetCore.Components;

namespace InterfaceService.Services
{
    public class BlazorWASMAuthenticatedHttpClient : IAuthenticatedHttpClient
    {
        private readonly HttpClient _httpClient;
        private readonly NavigationManager NavigationManager;

        public BlazorWASMAuthenticatedHttpClient(HttpClient httpClient,  NavigationManager navigationManager)
        {
            _httpClient = httpClient;
            NavigationManager = navigationManager;
        }

        public async Task<HttpClient> CreateClient()
        {
            // Only a call on a client with no base address builds one; later calls keep whatever
            // is already set.
            if (_httpClient.BaseAddress == null)
            {
                var uri = new Uri(Environment.GetEnvironmentVariable("_currentUrl"));
                // Known roots are kept exactly as written, trailing slash included, while any
                // other value, such as one ending in "/blog/7", keeps only the part up to the
                // port.
                if (uri.OriginalString != "https://localhost:44347/" &&
                    uri.OriginalString != "https://www.portal.example/" &&
                    uri.OriginalString != "https://portal.example/" &&
                    uri.OriginalString != "https://portal-vn.example/" &&
                    uri.OriginalString != "https://portal-alt.example/" &&
                    uri.OriginalString != "https://portal-app.example/" &&
                    uri.OriginalString != "https://portal-test.example/" &&
                    uri.OriginalString != "https://duelsite-app.example/" &&
                    uri.OriginalString != "https://www.duelsite.example/" &&
                    uri.OriginalString != "https://duelsite.example/")
                    try
                    {
                        uri = new Uri(uri.GetLeftPart(UriPartial.Authority));

                    }
                    catch (UriFormatException ex) {
                        uri = new Uri("https://portal.example");
                    }
                if(uri ==  null)
                {
                    uri = new Uri("https://portal.example");
                }
                _httpClient.BaseAddress = uri;

            }
            // Runs on every call, not only the first, so the mobile base address replaces whatever
            // was set earlier, unless the client has it already: once a client has sent a request,
            // its base address can no longer be set.
            if (!NavigationManager.Uri.IsNotMobile() && NavigationManager.Uri.IsSelroRel() && _httpClient.BaseAddress?.OriginalString != "https://duelsite.example/mobile/")
            {
                _httpClient.BaseAddress = new Uri("https://duelsite.example/mobile/");
            }
            // The injected instance itself is returned, so a base address set here is seen by
            // every later user of the same client.
            return _httpClient;
        }
    }
}
