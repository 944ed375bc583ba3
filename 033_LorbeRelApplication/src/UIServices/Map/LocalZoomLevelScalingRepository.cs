/*
 * Assigns map scale ranges to zoom levels 0 through 4 from a fixed table, and answers minimum,
 * maximum and per-level lookups from it.
 */
using System.Linq;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map;

namespace LorbeRel.Application.UIServices.Map;

public class LocalZoomLevelScalingRepository : IZoomLevelScalingRepository
{
    /// <summary>
    /// Listed from the highest zoom to the lowest; neighbouring entries share the boundary values
    /// 6.0, 4, 2 and 1.5, and the outer bounds are open-ended.
    /// </summary>
    private readonly ZoomLevelScaleMap[] _zoomLevelScaleMaps =
    [
        new ZoomLevelScaleMap(4, 6.0, double.MaxValue),
        new ZoomLevelScaleMap(3, 4, 6.0),
        new ZoomLevelScaleMap(2, 2, 4),
        new ZoomLevelScaleMap(1, 1.5, 2),
        new ZoomLevelScaleMap(0, double.MinValue, 1.5),
    ];

    public int GetMinZoomLevel()
    {
        var minZoomLevel = _zoomLevelScaleMaps.Min(l => l.ZoomLevel);
        return minZoomLevel;
    }

    public int GetMaxZoomLevel()
    {
        var maxZoomLevel = _zoomLevelScaleMaps.Max(l => l.ZoomLevel);
        return maxZoomLevel;
    }

    public ZoomLevelScaleMap[] GetMappings()
    {
        // Returns the table array itself, so changing its elements changes this repository's
        // table.
        return _zoomLevelScaleMaps;
    }

    public ZoomLevelScaleMap GetMappingWithSpecificZoomLevel(int zoomLevel)
    {
        // An unknown level gives a marker entry with level -1 and both bounds double.MinValue
        // instead of null.
        return _zoomLevelScaleMaps.FirstOrDefault(l => l.ZoomLevel == zoomLevel) ??
            new ZoomLevelScaleMap(-1, double.MinValue, double.MinValue);
    }
}
