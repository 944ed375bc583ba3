using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Meshnet;


/// <summary>
/// Error is the default value, so an unset status reads as failure.
/// </summary>
public enum MeshnetReturnStatus
{
    Error,
    Success,

    // Members the application's callers use
    Fail,
    Failed,
    Failure,
    Undefined,
    UnspecifiedFailure
}
