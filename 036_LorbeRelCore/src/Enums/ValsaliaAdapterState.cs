/*
 * Flag set for adapter state. Every value is a power of two except MeshnetReadyIncorrectKey, which
 * equals VpnReady | MeshnetReady.
 */
namespace LorbeRel.Core.Enums;

[Flags]
public enum ValsaliaAdapterState
{
    None = 0,
    VpnReady = 1,
    MeshnetReady = 2,
    MeshnetReadyIncorrectKey = 3,

    // Members the application's callers use
    Installed = 4,
    NativeWgService = 8,
    Up = 16,
    UpAndMatchingAdapterDescription = 32,
    UpAndMatchingDeviceAlias = 64,
    UpAndMatchingValsaliaName = 128,
    UpTaken = 256
}
