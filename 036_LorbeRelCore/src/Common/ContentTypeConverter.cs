/*
 * Maps ContentV1Type to and from JSON strings: Write emits the member name, and Read matches names
 * case-insensitively, falling back to Unknown.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Common;

public class ContentTypeConverter : JsonConverter<ContentV1Type>
{
    public override ContentV1Type Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Null or unmatched text gives Unknown, while numeric text such as "2" parses as that
        // value.
        return Enum.TryParse(reader.GetString(), true, out ContentV1Type result) ? result : ContentV1Type.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, ContentV1Type value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString());
    }
}
