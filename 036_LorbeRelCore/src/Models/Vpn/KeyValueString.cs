/*
 * Treats an array of key/value records as a small ordered dictionary. Lookup, containment and
 * update all share one linear, first-match search.
 */
namespace LorbeRel.Core.Models.Vpn;

public record struct KeyValueString(string Key, string Value);

public static class KeyValueStringExtensions
{
    /// <summary>
    /// Returns a new, longer array when the key is absent, but overwrites and returns the same
    /// array when the key exists, so callers must keep the return value. For example, [("a","1")]
    /// with key "b" yields a two-element copy, while key "a" overwrites index 0 in place.
    /// </summary>
    public static KeyValueString[] UpdateKeyValue(this KeyValueString[] items, string key, string value)
    {
        var index = IndexOf(items, key);

        if (index == -1)
        {
            // Dictionary doesn't already contain a property with this key, so add it
            var newItems = new List<KeyValueString>(items.Length + 1);
            newItems.AddRange(items);
            newItems.Add(new KeyValueString(key, value));
            return newItems.ToArray();
        }

        // Dictionary does contain a property with this key, so update it
        items[index] = new KeyValueString(key, value);
        return items;
    }

    public static string GetValue(this KeyValueString[] items, string key, string defaultValue = "")
    {
        var index = IndexOf(items, key);

        if (index != -1)
        {
            return items[index].Value;
        }
        // An absent key gives defaultValue, which is an empty string unless the caller supplies
        // one.
        return defaultValue;
    }

    public static bool ContainsKey(this KeyValueString[] keyValueString, string key)
    {
        return IndexOf(keyValueString, key) != -1;
    }

    private static int IndexOf(this KeyValueString[] keyValueString, string key)
    {
        for (var index = 0; index < keyValueString.Length; ++index)
        {
            // Ordinal, case-sensitive match. With duplicate keys only the first is seen.
            if (keyValueString[index].Key == key)
            {
                return index;
            }
        }

        return -1;
    }
}
