/*
 * Supplies the map items for a zoom level and signals changes, either to a single item or to the
 * whole set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Map.MapItems;

namespace LorbeRel.Application.Core.Services.Map
{
    public interface IMapItemProvider
    {
        event EventHandler<MapItemUpdatedEventArgs> MapItemUpdated;
        event EventHandler MapItemsUpdated;

        Task<IList<MapItem>> GetMapItems(int zoomLevel);
    }
}
