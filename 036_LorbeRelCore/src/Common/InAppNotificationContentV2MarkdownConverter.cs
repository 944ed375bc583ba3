using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;
using MarkdownItemType = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.MarkdownItemType;

namespace LorbeRel.Core.Common;

/// <summary>
/// Hyperlink becomes LinkMarkdownItem; every other type, Unknown and a missing "type" included,
/// becomes a MarkdownItem typed Bold.
/// </summary>
public class InAppNotificationContentV2MarkdownConverter : JsonConverter<MarkdownItem>
{
    /// <summary>
    /// The exact, case-sensitive match means a "Type" key is not found and the item falls to Bold.
    /// </summary>
    private static readonly byte[] _typeNameUtf8 = "type"u8.ToArray();

    public override MarkdownItem Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException("Wrong json format, expected object start {");
        }

        // We only have around 2 items, so looking ahead for the type is quite precise
        var markdownItemType = GetMarkdownItemType(reader);

        // LinkMarkdownItem is read with default options, not the options given to Read.
        MarkdownItem? markdownItem = markdownItemType switch
        {
            MarkdownItemType.Hyperlink => JsonSerializer.Deserialize<LinkMarkdownItem>(ref reader),
            _ => new MarkdownItem { Type = MarkdownItemType.Bold },
        };

        // Deep check if this instance is a subclass of MarkdownItem, if not we read its values as markdown item
        if (markdownItem == null)
        {
            throw new JsonException("Could not deserialize this as markdown item");
        }
        else if (markdownItem.GetType().IsSubclassOf(typeof(MarkdownItem)))
        {
            return markdownItem;
        }

        // Looking ahead for the bounds is not super precise, since many values use it, so we read all the property values in one go
        // this should be the most accurate, but slowest, as it reads everything.
        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.PropertyName:
                    // The reader goes by value, so the Read inside moves only a copy; this loop
                    // then steps over the value token itself.
                    ReadAndAssignPropertyValue(reader, markdownItem);
                    break;
                case JsonTokenType.EndObject:
                    return markdownItem;
            }
        }

        // This should never happen.
        return new MarkdownItem();
    }

    /// <summary>
    /// By-value copy, as in the content converter, so the caller's reader stays on StartObject.
    /// </summary>
    private static MarkdownItemType GetMarkdownItemType(Utf8JsonReader lookupReader)
    {
        while (lookupReader.Read())
        {
            switch (lookupReader.TokenType)
            {
                case JsonTokenType.StartObject:
                case JsonTokenType.StartArray:
                    lookupReader.Skip();
                    break;
                case JsonTokenType.PropertyName when lookupReader.ValueTextEquals(_typeNameUtf8):
                    lookupReader.Read();
                    return Enum.TryParse(lookupReader.GetString(), true, out MarkdownItemType result) ? result : MarkdownItemType.Unknown;
            }
        }

        return MarkdownItemType.Unknown;
    }

    private static void ReadAndAssignPropertyValue(Utf8JsonReader reader, MarkdownItem markdownItem)
    {
        var propertyName = reader.GetString() ?? string.Empty;

        reader.Read();

        // Names match ignoring case, so "LowerBound" and "lowerbound" both set the bound.
        switch (propertyName.ToLower())
        {
            case "lowerbound":
                // GetInt32 throws if a bound is not an integer fitting an int.
                markdownItem.LowerBound = reader.GetInt32();
                break;
            case "upperbound":
                markdownItem.UpperBound = reader.GetInt32();
                break;
        }
    }

    public override void Write(Utf8JsonWriter writer, MarkdownItem value, JsonSerializerOptions options)
    {
        throw new NotSupportedException();
    }
}
