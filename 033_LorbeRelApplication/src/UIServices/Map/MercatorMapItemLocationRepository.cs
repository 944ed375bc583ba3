/*
 * Places a pin by passing its Coordinates and the map configuration to
 * CoordinateConverter.ConvertMercatorToCartesian and returning the resulting point. The class
 * keeps no state.
 */
using LorbeRel.Application.Services.Map;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Application.UIServices.Map;

public class MercatorMapItemLocationRepository : IMapItemLocationRepository
{
    public PointDouble GetPinLocation(Pin pin, MapConfiguration mapConfiguration)
    {
        return CoordinateConverter.ConvertMercatorToCartesian(pin.Coordinates, mapConfiguration);
    }
}
