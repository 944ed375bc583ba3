/*
 * Supplies the map's fixed layout constants and builds a new MapConfiguration on every call, so
 * each caller gets its own instance; CoordinateConverter reads InitialWidth, InitialHeight and
 * LongitudeShift from it.
 */
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Application.Core.Services.Map;

public class MapConfigurationProvider : IMapConfigurationProvider
{
    public MapConfiguration GetMapConfiguration() => new MapConfiguration
    {
        DefaultViewportWidth = 785.6,
        DefaultViewportHeight = 452.4,
        InitialWidth = 640.0,
        InitialHeight = 640.0,
        MinimumWidth = 1200.0,
        MapItemIncreaseOnBigMap = 1.4,
        ZoomScaleIncrease = 0.8,
        LongitudeShift = -19.48,
        MaxZoomLevel = 4,
        MinZoomLevel = 1,
        DefaultZoomLevel = 2,
        AllowedHeight = 500.0,
        AllowedWidth = 640.0
    };
}
