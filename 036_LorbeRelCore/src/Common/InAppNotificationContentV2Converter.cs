/*
 * Deserializes in-app notification V2 content into BaseContent or a subtype picked by the object's
 * type property. Read scans a copy of the reader for type, then either lets JsonSerializer read
 * the whole object as the matching subtype or creates a plain BaseContent and fills Order and Text
 * itself. For example, {"type":"headline","order":2,"text":"Hi"} yields a BaseContent with Type
 * Headline, Order 2 and Text Hi. Writing throws.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;
using ContentType = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.ContentType;

namespace LorbeRel.Core.Common;

public class InAppNotificationContentV2Converter : JsonConverter<BaseContent>
{
    /// <summary>
    /// UTF-8 bytes of the type property name, compared without allocating a string.
    /// </summary>
    private static readonly byte[] _typeNameUtf8 = "type"u8.ToArray();

    public override BaseContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Wrong json format, expected object start {");
        }

        // Looking ahead for the type is precise, since only the type property of this object is searched for
        var contentType = GetContentType(reader);
        
        // The scan used a copy, so the reader is still on StartObject here; subtype arms consume
        // the object, while BaseContent arms leave it unread.
        BaseContent? deserializedBaseContent = GetDeserializedContent(ref reader, contentType);

        // Deep check if this instance is a subclass of BaseContent, if not we read its values as base content
        if (deserializedBaseContent == null)
        {
            throw new JsonException("Could not deserialize this as BaseContent");
        }
        else if (deserializedBaseContent.GetType().IsSubclassOf(typeof(BaseContent)))
        {
            return deserializedBaseContent;
        }

        // Looking ahead for the order is not super precise, since many values use it, so we read all the property values in one go
        // this should be the most accurate, but slowest, as it reads everything.
        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.PropertyName:
                    // Passed by ref so the value token read there is consumed here too.
                    ReadAndAssignPropertyValue(ref reader, deserializedBaseContent);
                    break;
                case JsonTokenType.EndObject:
                    // Stopping on EndObject leaves the reader on the closing token, as converters
                    // must.
                    return deserializedBaseContent;
            }
        }

        // This should never happen.
        return new BaseContent();
    }

    private static BaseContent? GetDeserializedContent(ref Utf8JsonReader reader, ContentType contentType)
    {
        // Subtypes are read with default serializer options, not the ones given to Read. Unknown,
        // which includes a missing type, is read as ContentWithImage.
        var result = contentType switch
        {
            ContentType.Headline => new BaseContent { Type = contentType },
            ContentType.Unknown => JsonSerializer.Deserialize<ContentWithImage>(ref reader),
            ContentType.Image => JsonSerializer.Deserialize<Image>(ref reader),
            ContentType.Buttons => JsonSerializer.Deserialize<Buttons>(ref reader),
            ContentType.ButtonsBlock => JsonSerializer.Deserialize<BaseContentList>(ref reader),
            ContentType.PrimaryButton => JsonSerializer.Deserialize<Button>(ref reader),
            ContentType.SecondaryButton => JsonSerializer.Deserialize<Button>(ref reader),
            ContentType.BodyText => JsonSerializer.Deserialize<ContentWithMarkdown>(ref reader),
            ContentType.ExtraText => JsonSerializer.Deserialize<ContentWithMarkdown>(ref reader),
            ContentType.BulletAndText => JsonSerializer.Deserialize<ContentWithStyle>(ref reader),
            ContentType.NumberAndText => JsonSerializer.Deserialize<ContentWithNumber>(ref reader),
            ContentType.IconAndText => JsonSerializer.Deserialize<ContentWithImage>(ref reader),
            _ => new BaseContent()
        };
        return result;
    }

    /// <summary>
    /// Takes the reader by value, so scanning never moves the caller's reader.
    /// </summary>
    private static ContentType GetContentType(Utf8JsonReader lookupReader)
    {
        while (lookupReader.Read())
        {
            switch (lookupReader.TokenType)
            {
                case JsonTokenType.StartObject:
                case JsonTokenType.StartArray:
                    // Skipping nested objects and arrays stops a type property inside a nested
                    // value from matching.
                    lookupReader.Skip();
                    break;
                // The name match is case-sensitive; only the value is parsed case-insensitively.
                case JsonTokenType.PropertyName when lookupReader.ValueTextEquals(_typeNameUtf8):
                    lookupReader.Read();
                    return Enum.TryParse(lookupReader.GetString(), true, out ContentType result) ? result : ContentType.Unknown;
            }
        }

        return ContentType.Unknown;
    }

    private static void ReadAndAssignPropertyValue(ref Utf8JsonReader reader, BaseContent baseContent)
    {
        var propertyName = reader.GetString() ?? string.Empty;

        reader.Read();

        // Lowercasing matches any casing, such as ORDER; other properties, type included, are
        // ignored.
        switch (propertyName.ToLower())
        {
            case "order":
                // GetInt32 throws unless the value is a number that fits in an int.
                baseContent.Order = reader.GetInt32();
                break;
            case "text":
                baseContent.Text = reader.GetString() ?? string.Empty;
                break;
        }
    }

    public override void Write(Utf8JsonWriter writer, BaseContent value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
