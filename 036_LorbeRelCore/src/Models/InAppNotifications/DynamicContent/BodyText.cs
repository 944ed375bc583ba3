/*
 * ExtendedText variant whose constructor stamps its content type as BodyText.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class BodyText : ExtendedText
{
    public BodyText()
    {
        Type = Enums.ContentType.BodyText;
    }
}
