/*
 * Reads and writes DateTime as invariant-culture text in the exact pattern yyyy-MM-dd HH:mm:ss.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Common;

public class NcExpiryTimeConverter : JsonConverter<DateTime>
{
    private const string FormatPattern = "yyyy-MM-dd HH:mm:ss";

    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Null or non-matching text gives DateTime.MaxValue.
        return DateTime.TryParseExact(reader.GetString(), FormatPattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out var expiryTime) ? expiryTime : DateTime.MaxValue;
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        // Fractional seconds are dropped, so 12:30:45.9 writes as 12:30:45.
        var stringValue = value.ToString(FormatPattern, CultureInfo.InvariantCulture);
        writer.WriteStringValue(stringValue);
    }
}
