/*
 * ButtonItem tagged SecondaryButton; ButtonsBlock gathers it into a ButtonsList.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class SecondaryButton : ButtonItem
{
    public SecondaryButton()
    {
        Type = Enums.ContentType.SecondaryButton;
    }
}
