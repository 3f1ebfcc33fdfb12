/*
 * Downloads a deck's PDF from the server as a byte array, either the standard layout or the
 * two-sided one, over the authenticated HTTP client. Both methods share the same base-address
 * fallback and stream-to-array copy and differ only in the API route.
 */
using System;
using System.IO;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ZENRETIA2.Shared;

namespace InterfaceService.Services;

public class PDFService : IPDFService
{
    private readonly IAuthenticatedHttpClient _authenticatedHttpClient;

    public PDFService(IAuthenticatedHttpClient httpClient)
    {
        _authenticatedHttpClient = httpClient;
    }
    public async Task<byte[]> GetPDFByDeckId(int deckId)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        // Without a configured base address, the authority of the "_currentUrl" environment
        // variable is used, as in the other authenticated services.
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        // The response stream is copied whole into memory and returned as an array, so the entire
        // PDF is held in memory at once.
        using var result = await client.GetStreamAsync($"api/PDF/GetPDFByDeckId/{deckId}");
        using var ms = new MemoryStream();
        result.CopyTo(ms);
        byte[] bytes = ms.ToArray();
        ms.Dispose();
        ms.Close();
        return bytes;
    }
    public async Task<byte[]> GetPDF2SideByDeckId(int deckId)
    {
        var client = await _authenticatedHttpClient.CreateClient();
        if (client.BaseAddress == null)
        {
            Uri uri = new(Environment.GetEnvironmentVariable("_currentUrl"));
            client.BaseAddress = new Uri(uri.GetLeftPart(UriPartial.Authority));
        }
        // Same flow as GetPDFByDeckId, calling the two-sided route instead.
        using var result = await client.GetStreamAsync($"api/PDF/Get2SidePDFByDeckId/{deckId}");
        using var ms = new MemoryStream();
        result.CopyTo(ms);
        byte[] bytes = ms.ToArray();
        ms.Dispose();
        ms.Close();
        return bytes;
    }

}
