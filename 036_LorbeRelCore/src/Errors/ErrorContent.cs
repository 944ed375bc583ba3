namespace LorbeRel.Core.Errors;

/// <summary>
/// The error details a DalroFenException carries in its Data, one entry per property name.
/// </summary>
public sealed class ErrorContent
{
    public string ErrorMessage { get; init; }

    public DalroFenExceptionType ExceptionType { get; init; }

    public string LibdropErrorCode { get; init; }
}
