/*
 * Lists the in-app notification content item kinds; BaseItem comes first, so it is the zero and
 * default value.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent
{
    public enum ContentItemType
    {
        BaseItem,
        Image,
        Buttons,
        ButtonsBlock,
        PrimaryButton,
        SecondaryButton,
        BodyText,
        ExtraText,
        Headline,
        BulletAndText,
        NumberAndText,
        IconAndText
    }
}
