namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public enum ContentV1Type
{
    Unknown,
    Image,
    BodyText,
    Headline,

    // Members the application's callers use
    BODYTEXT = BodyText,
    HEADLINE = Headline,
    IMAGE = Image
}
