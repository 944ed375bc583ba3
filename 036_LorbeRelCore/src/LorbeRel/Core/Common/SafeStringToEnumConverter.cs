using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Common
{
    /// <summary>
    /// Reads an enum from its name (ignoring case) or number; text that names no member gives the
    /// enum's default value instead of failing the whole parse. Writes the member name.
    /// </summary>
    public class SafeStringToEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
            => (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null)
            {
                return Nullable.GetUnderlyingType(objectType) != null ? null : Activator.CreateInstance(enumType);
            }

            var text = reader.Value?.ToString();
            return Enum.TryParse(enumType, text, true, out var result) && Enum.IsDefined(enumType, result)
                ? result
                : Activator.CreateInstance(enumType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(value.ToString());
        }
    }
}
