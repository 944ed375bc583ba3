/*
 * Converts KnownExceptions to and from its member name as a JSON string; reading ignores case and
 * maps any name that does not parse to Undefined.
 */
using LorbeRel.Core.Errors;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Common;

public class KnownExceptionsConverter : JsonConverter<KnownExceptions>
{
    public override KnownExceptions Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse<KnownExceptions>(reader.GetString(), true, out var value)
                ? value : KnownExceptions.Undefined;

    }

    public override void Write(Utf8JsonWriter writer, KnownExceptions value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString());
    }
}
