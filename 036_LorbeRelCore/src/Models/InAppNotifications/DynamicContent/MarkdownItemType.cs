/*
 * Lists two inline markdown item kinds, with Bold as the zero default.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent
{
    public enum MarkdownItemType
    {
        Bold,
        Hyperlink
    }
}
