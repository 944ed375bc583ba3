/*
 * Immutable outcome of turning Meshnet on: a status, an error message, a numeric code and extra
 * info, all produced through static factories.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;

namespace LorbeRel.Core.Meshnet;

public class MeshnetTurnOnResult
{
    public string ErrorMessage { get; }
    public int ErrorCode { get; }
    public MeshnetReturnStatus TurnOnStatus { get; }
    public string AdditionalErrorInfo { get; }

    /// <summary>
    /// Protected, so outside code gets instances only from Error, Success or a subclass; omitted
    /// values become empty strings and 0.
    /// </summary>
    protected MeshnetTurnOnResult(MeshnetReturnStatus status, string errorMessage = "", int errorCode = 0, string additionalErrorInfo = "")
    {
        TurnOnStatus = status;
        ErrorMessage = errorMessage;
        ErrorCode = errorCode;
        AdditionalErrorInfo = additionalErrorInfo;
    }

    /// <summary>
    /// Every error has the Error status; the code and extra info carry the detail and default to 0
    /// and "".
    /// </summary>
    public static MeshnetTurnOnResult Error(string errorMessage, int errorCode = 0, string additionalErrorInfo = "")
        => new(MeshnetReturnStatus.Error, errorMessage, errorCode, additionalErrorInfo);

    /// <summary>
    /// Success leaves the message and extra info empty and the code at 0.
    /// </summary>
    public static MeshnetTurnOnResult Success()
        => new(MeshnetReturnStatus.Success);
}
