namespace LorbeRel.Core.Models.UpSell;
/// <summary>
/// Unknown comes last, so the default value is Success rather than Unknown.
/// </summary>
public enum EmailSendResultType
{
    Success,
    LimitReached,
    FailWithErrorCode,
    Unknown,

    // Members the application's callers use
    Fail,
    UserInputError
}
