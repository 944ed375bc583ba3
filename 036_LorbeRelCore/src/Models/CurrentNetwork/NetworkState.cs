namespace LorbeRel.Core.Models.CurrentNetwork;

/// <summary>
/// Disconnected is the default value, zero.
/// </summary>
public enum NetworkState
{
    Disconnected,
    Connected,

    // Members the application's callers use
    Available,
    Up
}
