/*
 * Immutable pair of light and dark map locations, set only through the constructor; a default
 * instance has both null.
 */
namespace LorbeRel.Application.UIServices.Map;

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
