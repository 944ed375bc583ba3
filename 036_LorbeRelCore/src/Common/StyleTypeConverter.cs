/*
 * Reads the contract-side StyleType from a JSON string by case-insensitive member name, with
 * Unknown for null or unmatched text; the alias picks it over LorbeRel.Core.Enums.StyleType, and
 * writing throws.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using StyleType = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.StyleType;

namespace LorbeRel.Core.Common;

public class StyleTypeConverter : JsonConverter<StyleType>
{
    public override StyleType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse(reader.GetString(), true, out StyleType result) ? result : StyleType.Unknown;
    }

    public override void Write(Utf8JsonWriter writer, StyleType value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
