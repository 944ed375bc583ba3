/*
 * Pairs an integer zoom level with lower and upper scale thresholds. The constructor takes the
 * lower threshold before the upper one, and all three values can be changed afterwards.
 */
namespace LorbeRel.Application.ViewModels.Map;

public class ZoomLevelScaleMap
{
    public ZoomLevelScaleMap(int zoomLevel, double lowerScaleThreshold, double upperScaleThreshold)
    {
        ZoomLevel = zoomLevel;
        UpperScaleThreshold = upperScaleThreshold;
        LowerScaleThreshold = lowerScaleThreshold;
    }

    public int ZoomLevel { get; set; }

    public double UpperScaleThreshold { get; set; }

    public double LowerScaleThreshold { get; set; }
}
