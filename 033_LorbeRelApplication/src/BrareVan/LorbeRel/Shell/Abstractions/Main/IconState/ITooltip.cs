/*
 * Exposes the tooltip text that the implementer currently shows.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

public interface ITooltip
{
    string TooltipText { get; }
}
