using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Common;

public class InAppNotificationEventTypeConverter : JsonConverter<InAppNotificationEventType>
{
    public override InAppNotificationEventType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Matches EnumMember values first, then member names (the types without a wire name, such
        // as PROMO, arrive as Write writes them); a null string is passed on as empty.
        var text = reader.GetString() ?? string.Empty;
        var type = text.GetEnumValueFromEnumMember<InAppNotificationEventType>();
        return type == default && Enum.TryParse<InAppNotificationEventType>(text, out var named) ? named : type;
    }

    public override void Write(Utf8JsonWriter writer, InAppNotificationEventType value, JsonSerializerOptions options)
    {
        // Writes the member name, which Read takes where no EnumMember value matches.
        writer.WriteStringValue(value.ToString());
    }
}
