/*
 * Describes the JSON shapes of version-2 notification content. BaseContent and MarkdownItem carry
 * type-level converters that handle their JSON, and the type, indent and style fields use their
 * own enum converters. Each subclass adds the fields of one kind, such as an image, buttons, a
 * nested list, or markdown text with an indent, style or number.
 */
using System.Text.Json.Serialization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

[JsonConverter(typeof(InAppNotificationContentV2Converter))]
public class BaseContent
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(ContentV2TypeConverter))]
    public ContentType Type { get; set; }

    [JsonPropertyName("order")]
    public int Order { get; set; }

    [JsonPropertyName("text")]
    public string Text { get; set; }
}

/// <summary>
/// These class names repeat ones in NotificationCenter.Contracts and DynamicContent, so code that
/// uses more than one of these namespaces must qualify them, as Attributes.ContentV2 does.
/// </summary>
public class Image : BaseContent
{
    [JsonPropertyName("imageName")]
    public string Name { get; set; }
}

public class Button : BaseContent
{
    [JsonPropertyName("hyperlink")]
    public string Hyperlink { get; set; }
    
    [JsonPropertyName("slug")]
    public string Slug { get; set; }
}

public class Buttons : BaseContent
{
    [JsonPropertyName("buttons")]
    public Button[] ButtonsList { get; set; }
}

/// <summary>
/// Content holds further BaseContent entries, so lists can nest inside lists.
/// </summary>
public class BaseContentList : BaseContent
{
    [JsonPropertyName("content")]
    public BaseContent[] Content { get; set; }
}

public class ContentWithMarkdown : BaseContent
{
    [JsonPropertyName("markdown")]
    public MarkdownItem[] Markdown { get; set; }

    [JsonPropertyName("indent")]
    [JsonConverter(typeof(IndentationConverter))]
    public Indentation Indent { get; set; }
}

public class ContentWithStyle : ContentWithMarkdown
{
    [JsonPropertyName("style")]
    [JsonConverter(typeof(StyleTypeConverter))]
    public StyleType Style { get; set; }
}

public  class ContentWithNumber: ContentWithMarkdown
{
    [JsonPropertyName("number")]
    public int Number { get; set; }
}

public class ContentWithImage : ContentWithMarkdown
{
    [JsonPropertyName("imageName")]
    public string ImageName { get; set; }
}

/// <summary>
/// Unlike the DynamicContent MarkdownItem, this one also records its kind in Type.
/// </summary>
[JsonConverter(typeof(InAppNotificationContentV2MarkdownConverter))]
public class MarkdownItem
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(MarkdownItemTypeConverter))]
    public MarkdownItemType Type { get; set; }

    [JsonPropertyName("lowerBound")]
    public int LowerBound { get; set; }

    [JsonPropertyName("upperBound")]
    public int UpperBound { get; set; }
}

public class LinkMarkdownItem : MarkdownItem
{
    [JsonPropertyName("link")]
    public string Link { get; set; }

    [JsonPropertyName("slug")]
    public string Slug { get; set; }
}
