namespace LorbeRel.Core.Meshnet;

/// <summary>
/// Lacks AndroidTv, unlike DeviceType, so values don't map one to one.
/// </summary>
public enum MeshnetOsType
{
    Unknown = 0,
    Windows = 1,
    MacOs = 2,
    Linux = 3,
    Android = 4,
    Ios = 5,

    // Members the application's callers use
    Macos = MacOs,
    Other = 6,
    Tvos
}
