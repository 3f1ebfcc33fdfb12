// Stand-in for the page's JavaScript in the browser: the functions the library invokes, answered
// in memory. Any other identifier fails as a browser would, with a JSException.
using Microsoft.JSInterop;

namespace Stubs.Browser;

public class BrowserJSRuntime : IJSRuntime
{
    private readonly Dictionary<string, string> _localStorage = [];
    private string _clipboard = string.Empty;

    /// <summary>
    /// The functions the page defines; a test may take one away.
    /// </summary>
    public HashSet<string> PageFunctions { get; } = ["GetLocalStorage", "SetLocalStorage", "RemoveLocalStorage", "CopyToClipboard", "navigator.clipboard.readText"];

    /// <summary>
    /// The raw localStorage, as the browser's developer tools show it.
    /// </summary>
    public IReadOnlyDictionary<string, string> LocalStorage => _localStorage;

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
    {
        if (!PageFunctions.Contains(identifier))
        {
            throw new JSException($"Could not find '{identifier}' ('{identifier}' was undefined).");
        }
        object result = null;
        switch (identifier)
        {
            case "GetLocalStorage":
                result = _localStorage.GetValueOrDefault((string)args[0]);
                break;
            case "SetLocalStorage":
                _localStorage[(string)args[0]] = args[1]?.ToString();
                break;
            case "RemoveLocalStorage":
                _localStorage.Remove((string)args[0]);
                break;
            case "CopyToClipboard":
                _clipboard = args[0]?.ToString();
                break;
            case "navigator.clipboard.readText":
                result = _clipboard;
                break;
        }
        return ValueTask.FromResult((TValue)result);
    }

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
    {
        return InvokeAsync<TValue>(identifier, args);
    }
}
