/*
 * An event that carries an install error code, which defaults to -1 when the caller gives none.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdateInstallFailed : IBaseEvent
{
    private const int DefaultErrorCode = -1;

    public int ErrorCode { get; }

    public UpdateInstallFailed(int errorCode = DefaultErrorCode)
    {
        ErrorCode = errorCode;
    }
}
