/*
 * Markdown item kinds, with Unknown at 0 as the default value.
 */
namespace LorbeRel.Core.Enums;

public enum MarkdownItemType
{
    Unknown,
    Bold,
    Hyperlink
}
