/*
 * Map marker that stands for a group of other map items, with circle sizes, a tooltip and a list
 * of highlighted country codes. ClusteredLocations holds the represented items and is also exposed
 * as RepresentedItems, so Represents checks membership through MapItem's name-based Equals.
 * BorderRadius, HalfToolTipWidth and ToolTipTopOffset are computed on read, and each setter they
 * depend on also raises their change notification.
 */
using System.Collections.Generic;
using LorbeRel.Core.Models.Map;
using Melranex.UI.Controls.Helpers;

namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public class ClusterModel : MapItem, IHaveToolTip, IDefaultActionZoom, IRepresentOtherMapItems
{
    private const double TooltipVerticalOffset = 14;
    private double _outerCircleRadius;
    private double _innerCircleRadius;
    private double _borderThickness;
    private List<string> _highlightedCountries;
    private double _tooltipHeight;
    private string _tooltipText;
    private double _tooltipWidth;

    /// <summary>
    /// Empty at construction; callers add the items this cluster stands for.
    /// </summary>
    public List<MapItem> ClusteredLocations { get; } = new();

    public ClusterModel(
        string name,
        double leftOffset,
        double topOffset,
        double height,
        double width,
        double outerCircleRadius,
        double innerCircleRadius,
        double borderThickness,
        bool isCityCluster)
        : base(name, leftOffset, topOffset, height, width, MapItemStates.Normal)
    {
        // Starts as an empty list so AddHighlightedCountries can append right away.
        HighlightedCountries = new List<string>();
        BorderThickness = borderThickness;
        IsCityCluster = isCityCluster;
        OuterCircleRadius = outerCircleRadius;
        InnerCircleRadius = innerCircleRadius;
    }

    public List<string> HighlightedCountries
    {
        get => _highlightedCountries;
        set => Set(ref _highlightedCountries, value);
    }

    /// <summary>
    /// Appends in place to the existing list, so no property change is raised and duplicate codes
    /// are kept.
    /// </summary>
    public void AddHighlightedCountries(IEnumerable<string> countryCodes)
    {
        HighlightedCountries.AddRange(countryCodes);
    }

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
        set => Set(ref _innerCircleRadius, value);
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

    public double HalfToolTipWidth => TooltipWidth / 2;

    /// <summary>
    /// Example: a tooltip height of 30 at a display scaling of 1.5 gives 30 + 14 × 1.5 = 51.
    /// </summary>
    public double ToolTipTopOffset => TooltipHeight + TooltipVerticalOffset * DisplayHelper.GetWindowsDisplayScaling();

    /// <summary>
    /// Example: an outer radius of 10 and a border of 2 give 8.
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

    public bool IsCityCluster { get; }

    public bool Represents(MapItem mapItem)
    {
        return ClusteredLocations.Contains(mapItem);
    }

    public IList<MapItem> RepresentedItems => ClusteredLocations;
    /// <summary>
    /// Virtual so subclasses can supply another starting value; here it starts at the enum's
    /// default.
    /// </summary>
    public virtual ZoomType ZoomType { get; set; }
}
