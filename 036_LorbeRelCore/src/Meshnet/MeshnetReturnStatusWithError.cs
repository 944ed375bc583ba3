/*
 * Immutable result that pairs a MeshnetReturnStatus with an error message and a numeric code,
 * where the code defaults to 0 when omitted.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;

namespace LorbeRel.Core.Meshnet;

public class MeshnetReturnStatusWithError
{
    public string Error { get; }
    public MeshnetReturnStatus Status { get; }
    public int ErrorCode { get; }

    public MeshnetReturnStatusWithError(string error, MeshnetReturnStatus status, int errorCode = default)
    {
        Error = error;
        Status = status;
        ErrorCode = errorCode;
    }

    /// <summary>
    /// Success carries an empty error string and code 0.
    /// </summary>
    public static MeshnetReturnStatusWithError Success()
        => new(string.Empty, MeshnetReturnStatus.Success);
}
