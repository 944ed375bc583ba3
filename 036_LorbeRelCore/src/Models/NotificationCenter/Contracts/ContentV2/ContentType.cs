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
        IconAndText,

        // The later item names the content mapper reads: Text and ButtonsList are BodyText and
        // ButtonsBlock under their later names; a Paragraph item carries nothing to show.
        Paragraph,
        Text = BodyText,
        ButtonsList = ButtonsBlock
    }
}
