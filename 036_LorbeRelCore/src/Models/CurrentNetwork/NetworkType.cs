namespace LorbeRel.Core.Models.CurrentNetwork;

/// <summary>
/// None is the default value, zero.
/// </summary>
public enum NetworkType
{
    None,
    WiFi,
    Ethernet,
    Cellular,

    // Members the application's callers use
    Wifi = WiFi
}
