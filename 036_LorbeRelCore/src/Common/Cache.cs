/*
 * Memoizes asynchronous results per string key, with an optional expiry that each Fetch checks
 * against local time.
 */
namespace LorbeRel.Core.Common;

public class Cache
{
    private readonly Dictionary<string, Entry> _cache = new Dictionary<string, Entry>();

    public async Task<T?> Fetch<T>(string valueKey, Func<Task<T?>> valueFactory, TimeSpan? expirationTime = null)
    {
        if (!_cache.TryGetValue(valueKey, out var valueEntry))
            return await AddEntry(valueKey, valueFactory, expirationTime);

        // With no expiry, an entry lasts until Invalidate. With a 5-minute expiry, a Fetch 6
        // minutes after storing removes the entry and calls the factory again.
        if (valueEntry.ExpirationTime != null && DateTime.Now > valueEntry.ExpirationTime)
        {
            _cache.Remove(valueKey);
            return await AddEntry(valueKey, valueFactory, expirationTime);
        }

        return (T?)valueEntry.Value;
    }

    public void Invalidate(string valueKey)
    {
        _cache.Remove(valueKey);
    }
    
    private async Task<T?> AddEntry<T>(string valueKey, Func<Task<T?>> valueFactory, TimeSpan? expirationTime)
    {
        var newValue = await valueFactory();
        // If the key was stored while the factory was awaited, the stored value wins and the new
        // one is discarded.
        if (_cache.TryGetValue(valueKey, out var valueEntry))
        {
            return (T?)valueEntry.Value;
        }

        // A null result is cached like any other value.
        _cache.Add(valueKey, new Entry
        {
            Value = newValue,
            ExpirationTime = expirationTime == null ? null : DateTime.Now + expirationTime
        });

        return newValue;
    }

    private class Entry
    {
        public object? Value;
        public DateTime? ExpirationTime;
    }
}
