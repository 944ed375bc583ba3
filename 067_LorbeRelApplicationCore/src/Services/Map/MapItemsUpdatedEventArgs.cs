/*
 * Event data holding updated map items grouped by integer zoom level; the constructor stores the
 * dictionary reference as passed.
 */
using System.Collections.Generic;
using LorbeRel.Application.Core.ViewModels.Map.MapItems;

namespace LorbeRel.Application.Core.Services.Map
{
    public class MapItemsUpdatedEventArgs
    {
        public MapItemsUpdatedEventArgs(Dictionary<int, IList<MapItem>> mapItemsByZoomLevel)
        {
            MapItemsByZoomLevel = mapItemsByZoomLevel;
        }

        public Dictionary<int, IList<MapItem>> MapItemsByZoomLevel { get; }
    }
}
