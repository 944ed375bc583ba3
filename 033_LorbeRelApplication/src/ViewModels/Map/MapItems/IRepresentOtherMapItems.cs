/*
 * Implemented by map items that stand for other items; Represents tells whether a given item is
 * one of them.
 */
namespace LorbeRel.Application.ViewModels.Map.MapItems;

public interface IRepresentOtherMapItems
{
    bool Represents(MapItem mapItem);
}
