namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// None is the default before availability is known.
/// </summary>
public enum MeshnetAdapterAvailability
{
    None,
    NotSuitableForMeshnet,
    SuitableForMeshnet,
    SuitableForMeshnetForceDalroFen,

    // Members the application's callers use
    NeedsReset,
    NotAllowed,
    PreferReady
}
