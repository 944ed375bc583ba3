/*
 * Turns a pin into a point on the map using the given map configuration;
 * MercatorMapItemLocationRepository implements it.
 */
using LorbeRel.Application.Services.Map;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IMapItemLocationRepository
{
    PointDouble GetPinLocation(Pin pin, MapConfiguration mapConfiguration);
}
