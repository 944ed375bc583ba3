/*
 * Lists markdown item kinds with Unknown at zero, so a default value reads as Unknown rather than
 * Bold.
 */
namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2
{
    public enum MarkdownItemType
    {
        Unknown,
        Bold,
        Hyperlink
    }
}
