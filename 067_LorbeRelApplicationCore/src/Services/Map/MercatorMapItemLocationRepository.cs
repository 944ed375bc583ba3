/*
 * Places a pin on the map by converting its coordinates with CoordinateConverter's Mercator
 * conversion for the given map configuration.
 */
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Application.Core.Services.Map
{
    public class MercatorMapItemLocationRepository : IMapItemLocationRepository
    {
        public PointDouble? GetPinLocation(Pin pin, MapConfiguration mapConfiguration)
        {
            return CoordinateConverter.ConvertMercatorToCartesian(pin.Coordinates, mapConfiguration);
        }
    }
}
