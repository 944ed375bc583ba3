/*
 * Tooltip text and size for a map item, plus a derived half-width and top offset.
 */
namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public interface IHaveToolTip
{
    string TooltipText { get; set;  }

    double TooltipWidth { get; set; }

    double TooltipHeight { get; set; }

    double HalfToolTipWidth { get; }

    double ToolTipTopOffset { get; }
}
