/*
 * ExtendedText variant tagged ExtraText; ButtonsBlock places these between button runs.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class ExtraText : ExtendedText
{
    public ExtraText()
    {
        Type = Enums.ContentType.ExtraText;
    }
}
