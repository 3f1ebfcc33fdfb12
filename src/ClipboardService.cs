/*
 * Wraps browser clipboard access through JS interop. Reading calls the standard
 * navigator.clipboard.readText API, while writing calls a page-level CopyToClipboard JavaScript
 * function.
 */
using Microsoft.JSInterop;
namespace InterfaceService.Services
{

public class ClipboardService : IClipboardService
{
    private readonly IJSRuntime _jsRuntime;

    public ClipboardService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task<string> ReadTextAsync()
    {
        return await _jsRuntime.InvokeAsync<string>("navigator.clipboard.readText");
    }

    public async Task WriteTextAsync(string text)
    {
        await _jsRuntime.InvokeVoidAsync("CopyToClipboard", text);
    }
}
}
