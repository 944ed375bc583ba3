/*
 * Newtonsoft.Json converter that stores a KeyValueStringArray as a JSON array of objects, with the
 * key under Item1 and the value under Item2, kept in order. For example, the pair ("a","1")
 * becomes {"Item1":"a","Item2":"1"}.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorbeRel.Core.Common;

public class KeyValueStringArrayConverter : JsonConverter<KeyValueStringArray>
{
    public override void WriteJson(JsonWriter writer, KeyValueStringArray? value, JsonSerializer serializer)
    {
        var resultArray = new JArray();
        foreach (var item in value!.Values)
        {
            var jo = new JObject
            {
                ["Item1"] = item.Key,
                ["Item2"] = item.Value
            };
            resultArray.Add(jo);
        }

        resultArray.WriteTo(writer);
    }

    public override KeyValueStringArray ReadJson(JsonReader reader, Type objectType, KeyValueStringArray? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            // A JSON null gives null despite the non-nullable return type.
            return null!;
        }

        var resultArray = JArray.Load(reader);
        var list = new List<KeyValueString>(resultArray.Count);
        foreach (var jo in resultArray)
        {
            // Each element must be an object with both Item1 and Item2; a JSON null there gives a
            // null string.
            var key = jo["Item1"]!.ToObject<string>();
            var value = jo["Item2"]!.ToObject<string>();
            list.Add(new KeyValueString(key, value));
        }

        var valuesArray = list.ToArray();

        var result = new KeyValueStringArray()
        {
            Values = valuesArray
        };

        return result;
    }
}
