/*
 * How an icon button marks itself: with nothing, a dot, or a count.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

public enum IconButtonState
{
    None,
    Dot,
    Count,
}
