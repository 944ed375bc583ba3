/*
 * ButtonItem tagged PrimaryButton; ButtonsBlock gathers it into a ButtonsList.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class PrimaryButton : ButtonItem
{
    public PrimaryButton()
    {
        Type = Enums.ContentType.PrimaryButton;
    }
}
