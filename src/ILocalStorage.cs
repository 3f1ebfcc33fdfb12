/*
 * Stores typed values by key. The timed variants take an hour count, and removal defaults it to
 * 24.
 */
namespace InterfaceService.Services;

public interface ILocalStorage
{
    Task<T?> GetItem<T>(string key);
    Task SetItem<T>(string key, T value);
    Task SetItemWithTime<T>(string key, T value, int hour);
    Task<DateTime> GetItemTime(string key, int hour);
    Task RemoveItem(string key, int hour = 24);
}
