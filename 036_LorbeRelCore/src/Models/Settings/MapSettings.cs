/*
 * Map view state bound under the Map prefix, local key.
 */
using LorbeRel.Core.Models.Geo;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "Map")]
public class MapSettings
{
    public PointDouble LastFocusedMapItemPosition { get; set; } = PointDouble.Default;

    /// <summary>
    /// Zero until a zoom level is saved.
    /// </summary>
    public int SavedZoomLevel { get; set; }
}
