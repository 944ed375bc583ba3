namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2
{
    /// <summary>
    /// Mirrors the dynamic content item types, but the default value is Unknown instead of
    /// BaseItem.
    /// </summary>
    public enum ContentType
    {
        Unknown,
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
