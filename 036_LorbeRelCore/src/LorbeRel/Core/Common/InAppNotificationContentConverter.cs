/*
 * Chooses the content class for a notification item from its "type" field, and writes items back
 * in a shape Read accepts. Read buffers the value, parses "type", then deserializes that same
 * element as Image, BodyText or Headline with the caller's options. Write hands subclasses to the
 * serializer by their runtime type, and writes only type and bottomSpacing for a bare BaseContent.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Common;

/// <summary>
/// Reads a notification content item as the class its "type" names (Image, BodyText or Headline);
/// an unknown type gives a plain BaseContent.
/// </summary>
public class InAppNotificationContentConverter : JsonConverter<BaseContent>
{
    public override BaseContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Consumes the whole value so the reader ends past it, and lets "type" be found wherever
        // it sits in the object.
        using var document = JsonDocument.ParseValue(ref reader);
        var element = document.RootElement;

        var type = ContentV1Type.Unknown;
        if (element.TryGetProperty("type", out var typeElement) && typeElement.ValueKind == JsonValueKind.String)
        {
            // The match ignores case, so "image" gives Image; a missing, non-string or unparsable
            // type stays Unknown.
            type = Enum.TryParse(typeElement.GetString(), true, out ContentV1Type parsed) ? parsed : ContentV1Type.Unknown;
        }

        switch (type)
        {
            case ContentV1Type.Image:
                return element.Deserialize<Image>(options);
            case ContentV1Type.BodyText:
                return element.Deserialize<BodyText>(options);
            case ContentV1Type.Headline:
                return element.Deserialize<Headline>(options);
            default:
                // A missing or non-numeric bottomSpacing becomes 0.
                return new BaseContent
                {
                    Type = type,
                    BottomSpacing = element.TryGetProperty("bottomSpacing", out var spacing) && spacing.TryGetDouble(out var value) ? value : 0
                };
        }
    }

    public override void Write(Utf8JsonWriter writer, BaseContent value, JsonSerializerOptions options)
    {
        if (value.GetType() != typeof(BaseContent))
        {
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
            return;
        }

        writer.WriteStartObject();
        writer.WriteString("type", value.Type.ToString());
        writer.WriteNumber("bottomSpacing", value.BottomSpacing);
        writer.WriteEndObject();
    }
}
