/*
 * Event data pairing a single updated map item with the focus mode to apply to it, both fixed at
 * construction.
 */
using LorbeRel.Application.Core.ViewModels.Map.MapItems;

namespace LorbeRel.Application.Core.Services.Map
{
    public class MapItemUpdatedEventArgs
    {
        public MapItem MapItem { get; }
        public MapItemFocusMode FocusMode { get; }

        public MapItemUpdatedEventArgs(MapItem mapItem, MapItemFocusMode focusMode)
        {
            MapItem = mapItem;
            FocusMode = focusMode;
        }
    }
}
