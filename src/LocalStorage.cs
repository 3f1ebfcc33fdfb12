/*
 * Persists values in browser local storage by calling JavaScript functions through IJSRuntime,
 * storing each value as a JSON string under its key. For timed entries, the write time goes under
 * a companion key built as "{key}-SetTime-{hour}". SetItemWithTime writes the pair, GetItemTime
 * reads the time back, and RemoveItem clears both keys. The same hour has to be passed to all
 * three so that they build the same companion key.
 */
using Microsoft.JSInterop;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace InterfaceService.Services;

public class LocalStorage : ILocalStorage
{
    private readonly IJSRuntime _jSRuntime;
    /// <summary>
    /// Names of the JavaScript functions invoked through the runtime; the page's script must define
    /// functions with exactly these names.
    /// </summary>
    private readonly string SetLocalStorage = "SetLocalStorage";
    private readonly string GetLocalStorage = "GetLocalStorage";
    private readonly string RemoveLocalStorage = "RemoveLocalStorage";

    public LocalStorage(IJSRuntime jSRuntime)
    {
        _jSRuntime = jSRuntime;
    }

    public async Task<T> GetItem<T>(string key)
    {
        var json = await _jSRuntime.InvokeAsync<string>(GetLocalStorage, [key]).ConfigureAwait(continueOnCapturedContext: false);
        // A missing or empty stored string yields default(T), such as null for reference types or
        // 0 for int, instead of a deserialization error.
        return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json);
    }

    public async Task<DateTime> GetItemTime(string key, int hour)
    {
        // For key "menu" and hour 6 this reads "menu-SetTime-6".
        var keyCheckTime = $"{key}-SetTime-{hour}";

        var timeJson = await _jSRuntime.InvokeAsync<string>(GetLocalStorage, [keyCheckTime]).ConfigureAwait(continueOnCapturedContext: false);
        // The strings "null" and "\"\"" are the JSON forms of null and of an empty string, so they
        // count as absent.
        if (string.IsNullOrEmpty(timeJson) || timeJson == "null" || timeJson == "\"\"")
        {
            // With no timestamp, the result is twice the window in the past, so hour 6 gives 12
            // hours ago. That time is already more than one window old, so the entry reads as
            // stale.
            return DateTime.Now.AddHours(-2 * hour);
        }

        try
        {
            // The value itself is read only to confirm it still exists. The returned time always
            // comes from the timestamp key, and a failing read counts as stale rather than
            // propagating.
            var json = await _jSRuntime.InvokeAsync<string>(GetLocalStorage, [key]).ConfigureAwait(continueOnCapturedContext: false);
            if (string.IsNullOrEmpty(json) || json == "null" || json == "\"\"")
            {
                return DateTime.Now.AddHours(-2 * hour);
            }
        }
        catch (Exception)
        {
            return DateTime.Now.AddHours(-2 * hour);
        }


        return JsonSerializer.Deserialize<DateTime>(timeJson);
    }

    public async Task RemoveItem(string key, int hour = 24)
    {
        // This companion key only matches what SetItemWithTime wrote if the same hour is passed;
        // the default of 24 matches only entries written with 24.
        var timeKey = $"{key}-SetTime-{hour}";
        await _jSRuntime.InvokeVoidAsync(RemoveLocalStorage, [key]).ConfigureAwait(continueOnCapturedContext: false);
        await _jSRuntime.InvokeVoidAsync(RemoveLocalStorage, [timeKey]).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SetItem<T>(string key, T value)
    {
        var json = JsonSerializer.Serialize(value);
        await _jSRuntime.InvokeVoidAsync(SetLocalStorage, [key, json]).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SetItemWithTime<T>(string key, T value, int hour)
    {
        var keyTimer = $"{key}-SetTime-{hour}";
        // The timestamp is the local DateTime.Now at write time, serialized as JSON, so
        // GetItemTime can deserialize it straight back to a DateTime.
        var jsonTime = JsonSerializer.Serialize(DateTime.Now);
        var json = JsonSerializer.Serialize(value);
        try
        {
            // The value is written before the timestamp; if the value's write fails the old
            // timestamp stays, so an old value is not reported fresh.
            await _jSRuntime.InvokeVoidAsync(SetLocalStorage, [key, json]).ConfigureAwait(continueOnCapturedContext: false);
            await _jSRuntime.InvokeVoidAsync(SetLocalStorage, [keyTimer, jsonTime]).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception)
        {
        }


    }
}
