using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Core.Models.Settings;

public class MapSettings
{
    /// <summary>
    /// Starts at PointDouble.Default; SavedZoomLevel stays 0 until a value is saved.
    /// </summary>
    public PointDouble LastFocusedMapItemPosition { get; set; } = PointDouble.Default;

    public int SavedZoomLevel { get; set; }
}
