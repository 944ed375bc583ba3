using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Common;

public class InAppNotificationEventTypeConverter : JsonConverter<InAppNotificationEventType>
{
    public override InAppNotificationEventType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Matches EnumMember values, not member names; a null string is passed on as empty.
        return (reader.GetString() ?? string.Empty).GetEnumValueFromEnumMember<InAppNotificationEventType>();
    }

    public override void Write(Utf8JsonWriter writer, InAppNotificationEventType value, JsonSerializerOptions options)
    {
        // Writes the member name, which need not equal the EnumMember value that Read expects.
        writer.WriteStringValue(value.ToString());
    }
}
