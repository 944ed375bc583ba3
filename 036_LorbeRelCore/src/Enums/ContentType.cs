/*
 * Content kinds with explicit values from Unknown at 0, the default, to IconAndText at 12.
 */
namespace LorbeRel.Core.Enums;

public enum ContentType
{
    Unknown = 0,
    BaseItem = 1,
    Image = 2,
    Buttons = 3,
    ButtonsBlock = 4,
    PrimaryButton = 5,
    SecondaryButton = 6,
    BodyText = 7,
    ExtraText = 8,
    Headline = 9,
    BulletAndText = 10,
    NumberAndText = 11,
    IconAndText = 12
}
