/*
 * Grouped content item tagged IconAndText, with an image name that starts as an empty string.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class IconAndTextItem : GroupedContentItem
{
    public string ImageName { get; set; } = string.Empty;

    public IconAndTextItem()
    {
        Type = Enums.ContentType.IconAndText;
    }
}
