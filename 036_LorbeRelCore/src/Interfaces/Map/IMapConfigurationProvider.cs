/*
 * Supplies the MapConfiguration that map items are positioned against.
 */
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map
{ 
    public interface IMapConfigurationProvider
    {
        MapConfiguration GetMapConfiguration();
    }
}
