/*
 * An event that carries an error message and a numeric code; the code defaults to -1 when only the
 * message is given.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdaterServiceInstallFailed : IBaseEvent
{
    private const int DefaultErrorCode = -1;

    public string Error { get; }
    public int Code { get; }

    public UpdaterServiceInstallFailed(string error, int code = DefaultErrorCode)
    {
        Error = error;
        Code = code;
    }
}
