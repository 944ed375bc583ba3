using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Errors;

/// <summary>
/// Carries no data. Subscribers react to the event type alone.
/// </summary>
public sealed class LoginScreenError : IBaseEvent
{
    public LoginScreenError()
    {
    }

    // The older login screen shows the header and message it is given.
    public LoginScreenError(string errorHeader, string errorMessage)
    {
        ErrorHeader = errorHeader;
        ErrorMessage = errorMessage;
    }

    public string? ErrorHeader { get; }

    public string? ErrorMessage { get; }
}
