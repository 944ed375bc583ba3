/*
 * Exposes the minimum and maximum zoom levels and the zoom-to-scale mappings, either all of them
 * or the one for a given level.
 */
using LorbeRel.Application.ViewModels.Map;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IZoomLevelScalingRepository
{
    int GetMinZoomLevel();
    int GetMaxZoomLevel();
    ZoomLevelScaleMap[] GetMappings();
    ZoomLevelScaleMap GetMappingWithSpecificZoomLevel(int zoomLevel);
}
