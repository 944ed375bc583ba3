/*
 * Three card layouts, numbered 0 to 2 in declaration order.
 */
namespace LorbeRel.Core.Models.Braze;
public enum BrazeCardType
{
    ShortNews,
    BannerImage,
    CaptionedImage
}
