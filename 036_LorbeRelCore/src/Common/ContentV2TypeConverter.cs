/*
 * Reads the contract-side V2 ContentType from a JSON string by case-insensitive member name, with
 * Unknown for null or unmatched text; the alias picks it over LorbeRel.Core.Enums.ContentType, and
 * writing throws NotSupportedException.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using ContentType = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.ContentType;

namespace LorbeRel.Core.Common;

public class ContentV2TypeConverter : JsonConverter<ContentType>
{
    public override ContentType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse(reader.GetString(), true, out ContentType result) ? result : ContentType.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, ContentType value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
