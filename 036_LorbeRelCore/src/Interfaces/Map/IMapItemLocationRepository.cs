/*
 * Maps a pin to a point for a map configuration, and the nullable result allows no location.
 */
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map
{
    public interface IMapItemLocationRepository
    {
        PointDouble? GetPinLocation(Pin pin, MapConfiguration mapConfiguration);
    }
}
