/*
 * Map pin for a country server group, carrying circle radii, border thickness and tooltip size.
 * Derived values are computed on read: BorderRadius is the outer radius minus the border,
 * HalfToolTipWidth is half the tooltip width, and ToolTipTopOffset is the tooltip height plus a
 * fixed offset scaled by the display scaling. The setters of these inputs raise change
 * notifications for the derived values, so bound views refresh.
 */
using Melranex.UI.Controls.Helpers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public class PinModel : MapItem
{
    /// <summary>
    /// Unscaled extra offset, multiplied by the display scaling in ToolTipTopOffset.
    /// </summary>
    private const double TooltipVerticalOffset = 14;
    private double _outerCircleRadius;
    private double _innerCircleRadius;
    private double _borderThickness;
    private double _tooltipHeight;
    private string _tooltipText;
    private double _tooltipWidth;

    public PinModel(
        double leftOffset,
        double topOffset,
        ICountryServerGroup country,
        string name,
        MapItemStates state,
        double width,
        double height,
        double outerCircleRadius,
        double innerCircleRadius,
        double borderThickness)
        : base(name, leftOffset, topOffset, height, width, state)
    {
        // The country group is fixed after construction.
        Country = country;
        OuterCircleRadius = outerCircleRadius;
        InnerCircleRadius = innerCircleRadius;
        BorderThickness = borderThickness;
    }

    public ICountryServerGroup Country { get; }

    public double OuterCircleRadius
    {
        get => _outerCircleRadius;
        set
        {
            Set(ref _outerCircleRadius, value);
            NotifyOfPropertyChange(nameof(BorderRadius));
        }
    }

    public double InnerCircleRadius
    {
        get => _innerCircleRadius;
        set
        {
            Set(ref _innerCircleRadius, value);
            NotifyOfPropertyChange(nameof(ToolTipTopOffset));
        }
    }

    public string TooltipText
    {
        get => _tooltipText;
        set => Set(ref _tooltipText, value);
    }

    public double TooltipWidth
    {
        get => _tooltipWidth;
        set
        {
            Set(ref _tooltipWidth, value);
            NotifyOfPropertyChange(nameof(HalfToolTipWidth));
        }
    }

    public double TooltipHeight
    {
        get => _tooltipHeight;
        set
        {
            Set(ref _tooltipHeight, value);
            NotifyOfPropertyChange(nameof(ToolTipTopOffset));
        }
    }

    /// <summary>
    /// Example: a tooltip width of 120 gives 60.
    /// </summary>
    public double HalfToolTipWidth => TooltipWidth / 2;

    public double ToolTipTopOffset => TooltipHeight + TooltipVerticalOffset * DisplayHelper.GetWindowsDisplayScaling();

    /// <summary>
    /// Example: an outer radius of 12 and a border of 3 give 9.
    /// </summary>
    public double BorderRadius => OuterCircleRadius - BorderThickness;

    public double BorderThickness
    {
        get => _borderThickness;
        set
        {
            Set(ref _borderThickness, value);
            NotifyOfPropertyChange(nameof(BorderRadius));
        }
    }
}
