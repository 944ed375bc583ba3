/*
 * Lets an item stand for other map items and list them.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public interface IRepresentOtherMapItems
{
    bool Represents(MapItem mapItem);

    IList<MapItem> RepresentedItems { get; }
}
