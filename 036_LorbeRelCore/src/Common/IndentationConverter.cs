/*
 * Reads Indentation from a JSON string by case-insensitive member name, so "level1" gives Level1
 * and null or unmatched text gives None; writing throws NotSupportedException.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Common;

public class IndentationConverter : JsonConverter<Indentation>
{
    public override Indentation Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Enum.TryParse(reader.GetString(), true, out Indentation result) ? result : Indentation.None;
    }

    public override void Write(Utf8JsonWriter writer, Indentation value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
