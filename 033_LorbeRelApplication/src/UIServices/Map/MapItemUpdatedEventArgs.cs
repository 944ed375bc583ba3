/*
 * Immutable event data for one updated map item: the item itself and whether the map should move
 * focus to it.
 */
using LorbeRel.Application.ViewModels.Map.MapItems;

namespace LorbeRel.Application.UIServices.Map;

public class MapItemUpdatedEventArgs
{
    public MapItem MapItem { get; }
    public bool ShouldGetFocus { get; }
    
    public MapItemUpdatedEventArgs(MapItem mapItem, bool shouldGetFocus)
    {
        MapItem = mapItem;
        ShouldGetFocus = shouldGetFocus;
    }
}
