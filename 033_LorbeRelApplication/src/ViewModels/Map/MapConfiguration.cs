/*
 * Holds the map's settings as one mutable value type: full and visible dimensions, a longitude
 * shift, integer scale bounds, a default zoom level and a default scale. Because it is a struct,
 * each assignment copies every value.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Map;

public struct MapConfiguration
{
    public double MapWidth { get; set; }
    public double MapHeight { get; set; }
    public double LongitudeShift { get; set; }
    public double VisibleMapWidth { get; set; }
    public double VisibleMapHeight { get; set; }
    public int MinScale { get; set; }
    public int MaxScale { get; set; }
    public int DefaultZoomLevel { get; set; }
    public double DefaultScale { get; set; }
}
