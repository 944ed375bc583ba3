/*
 * Mutable map view settings: viewport and initial sizes, minimum, maximum and default zoom levels,
 * and values for minimum width, item growth, zoom scaling, longitude shift and allowed size, each
 * zero until set.
 */
namespace LorbeRel.Core.Models.Map;

public class MapConfiguration
{
    public double DefaultViewportWidth { get; set; }
    public double DefaultViewportHeight { get; set; }

    public int MaxZoomLevel { get; set; }
    public int MinZoomLevel { get; set; }
    public int DefaultZoomLevel { get; set; }

    public double InitialWidth { get; set; }
    public double InitialHeight { get; set; }

    public double MinimumWidth { get; set; }
    public double MapItemIncreaseOnBigMap { get; set; }
    public double ZoomScaleIncrease { get; set; }
    public double LongitudeShift { get; set; }
    public double AllowedWidth { get; set; }
    public double AllowedHeight { get; set; }
}
