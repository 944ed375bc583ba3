/*
 * Holds light and dark map location strings, set once through the constructor.
 */
namespace LorbeRel.Core.Models.Map;

public struct RemoteMapLocation
{
    public string LightMap { get; }

    public string DarkMap { get; }

    public RemoteMapLocation(string lightMap, string darkMap)
    {
        LightMap = lightMap;
        DarkMap = darkMap;
    }
}
