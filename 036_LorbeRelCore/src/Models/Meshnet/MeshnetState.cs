namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// Includes transition states between Off and On.
/// </summary>
public enum MeshnetState
{
    Off,
    On,
    TurningOn,
    TurningOff
}
