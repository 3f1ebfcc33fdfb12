/*
 * Reads and writes clipboard text asynchronously, as plain strings.
 */
namespace InterfaceService.Services;

public interface IClipboardService
{
    Task<string> ReadTextAsync();
    Task WriteTextAsync(string text);
}
