/*
 * Holds an ordered list of string key-value pairs that is serialized through the array-or-object
 * converter and converts to a dictionary. Keys are not kept unique: Add appends without checking,
 * the indexer reads and replaces the first match, and the dictionary conversion keeps the last.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Common;

[JsonConverter(typeof(KeyValueStringArrayOrObjectConverter))]
public class KeyValueStringArray
{
    public KeyValueString[] Values { get; set; } = [];

    /// <summary>
    /// Copies the array into a list and replaces Values with a new array one longer, so each call
    /// costs time in the current length.
    /// </summary>
    public void Add(string key, string value)
    {
        var updatedValuesList = Values.ToList();
        updatedValuesList.Add(new KeyValueString(key, value));
        Values = [.. updatedValuesList];
    }

    /// <summary>
    /// Shared empty instance; callers that mutate it change it for
    /// everyone.
    /// </summary>
    public static KeyValueStringArray Empty { get; } =
        new()
        {
            Values = [],
        };

    public static KeyValueStringArray Build(Dictionary<string, string> metaDictionary)
    {
        // An empty dictionary yields a fresh instance rather than the shared Empty, so callers may
        // mutate the result.
        if (metaDictionary.Count == 0)
        {
            return new KeyValueStringArray();
        }

        return new KeyValueStringArray
        {
            Values = BuildArrayValues(metaDictionary),
        };
    }

    /// <summary>
    /// Null converts to an empty dictionary; with duplicate keys the later entry wins, so
    /// (a,1),(a,2) gives a=2.
    /// </summary>
    public static implicit operator Dictionary<string, string>(KeyValueStringArray? keyValueStringArray)
    {
        if (keyValueStringArray is null)
        {
            return [];
        }

        var dictionary = new Dictionary<string, string>();
        foreach (var keyValue in keyValueStringArray.Values)
        {
            dictionary[keyValue.Key] = keyValue.Value;
        }

        return dictionary;
    }

    public bool ContainsKey(string key)
    {
        return Array.Exists(Values, valueTuple => valueTuple.Key == key);
    }

    public string this[string key]
    {
        get
        {
            foreach (var keyValue in Values)
            {
                if (keyValue.Key == key)
                {
                    return keyValue.Value;
                }
            }

            throw new KeyNotFoundException(key);
        }
        set
        {
            // Overwrites the first entry with this key in place; a key not yet present is appended
            // through Add.
            var index = IndexOf(key);
            if (index == -1)
            {
                Add(key, value);
                return;
            }

            Values[index] = new KeyValueString(key, value);
        }
    }

    private int IndexOf(string key)
    {
        for (var i = 0; i < Values.Length; ++i)
        {
            var keyValue = Values[i];
            if (keyValue.Key == key)
            {
                return i;
            }
        }

        return -1;
    }

    private static KeyValueString[] BuildArrayValues(Dictionary<string, string> stringsDictionary)
    {
        if (stringsDictionary.Count == 0)
        {
            return [];
        }

        var stringKeyValues = new List<KeyValueString>();
        foreach (var keyValuePair in stringsDictionary)
        {
            stringKeyValues.Add(new KeyValueString(keyValuePair.Key, keyValuePair.Value));
        }

        return stringKeyValues.ToArray();
    }
}
