/*
 * Settings for a tray view; its only setting is a Weight.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;

public class TrayZoneProperties
{
    public int Weight { get; set; }
}
