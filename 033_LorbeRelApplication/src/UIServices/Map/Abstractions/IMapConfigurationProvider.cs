/*
 * Supplies the map configuration synchronously and, asynchronously, a pair of light and dark map
 * locations.
 */
using LorbeRel.Application.ViewModels.Map;

namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IMapConfigurationProvider
{
    MapConfiguration GetMapConfiguration();
    Task<RemoteMapLocation> GetRemoteMapLocationAsync();
}
