/*
 * Reads MarkdownItemType from a JSON string by case-insensitive member name, so "HYPERLINK" gives
 * Hyperlink and null or unmatched text gives Unknown; writing throws NotSupportedException.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Common;

public class MarkdownItemTypeConverter : JsonConverter<MarkdownItemType>
{
    public override MarkdownItemType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse(reader.GetString(), true, out MarkdownItemType result) ? result : MarkdownItemType.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, MarkdownItemType value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
