/*
 * Supplies map items for a zoom level and raises one event when a single item changes and another
 * when the whole set changes.
 */
using LorbeRel.Application.ViewModels.Map.MapItems;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IMapItemProvider
{
    event EventHandler<MapItemUpdatedEventArgs> MapItemUpdated;
    event EventHandler MapItemsUpdated;

    Task<MapItem[]> GetMapItems(int zoomLevel);
}
