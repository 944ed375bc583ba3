/*
 * Reads a KeyValueStringArray from either a JSON object, whose property names become keys, or an
 * array of objects with Item1 and Item2 strings, and writes only the array form. A null token or
 * any other token yields null.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Common;

internal class KeyValueStringArrayOrObjectConverter : JsonConverter<KeyValueStringArray>
{
    public override KeyValueStringArray? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null)
        {
            return null;
        }

        // Object form: {"a":"1"} becomes (a,1); a null value becomes an empty string, while a
        // number or other non-string value makes GetString throw.
        if (reader.TokenType == JsonTokenType.StartObject)
        {
            // ParseValue consumes the whole object, leaving the reader on its end token as a
            // converter must.
            var jsonElement = JsonElement.ParseValue(ref reader);
            var keyValues = jsonElement.EnumerateObject().Select(property =>
            {
                var key = property.Name;
                var value = property.Value.GetString() ?? string.Empty;
                return new KeyValueString(key, value);
            });
            return new KeyValueStringArray
            {
                Values = keyValues.ToArray()
            };
        }

        // Array form needs Item1 and Item2 on every element; GetProperty throws when either is
        // missing.
        if (reader.TokenType == JsonTokenType.StartArray)
        {
            var jsonElement = JsonElement.ParseValue(ref reader);
            var keyValues = jsonElement.EnumerateArray().Select(keyValueObject =>
            {
                var key = keyValueObject.GetProperty(@"Item1").GetString() ?? string.Empty;
                var value = keyValueObject.GetProperty(@"Item2").GetString() ?? string.Empty;
                return new KeyValueString(key, value);
            });
            return new KeyValueStringArray
            {
                Values = keyValues.ToArray()
            };
        }

        return null;
    }

    /// <summary>
    /// Writes the array form, which Read accepts back.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, KeyValueStringArray value, JsonSerializerOptions options)
    {
        writer.WriteStartArray();
        foreach (var keyValue in value.Values)
        {
            writer.WriteStartObject();
            writer.WriteString(@"Item1", keyValue.Key);
            writer.WriteString(@"Item2", keyValue.Value);
            writer.WriteEndObject();
        }

        writer.WriteEndArray();
    }
}
