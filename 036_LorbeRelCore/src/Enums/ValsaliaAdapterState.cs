namespace LorbeRel.Core.Enums;

[Flags]
public enum ValsaliaAdapterState
{
    /// <summary>
    /// HasFlag(None) is always true; test for None with equality.
    /// </summary>
    None = 0,
    VpnReady = 1,
    MeshnetReady = 2,
    MeshnetReadyIncorrectKey = 3
}
