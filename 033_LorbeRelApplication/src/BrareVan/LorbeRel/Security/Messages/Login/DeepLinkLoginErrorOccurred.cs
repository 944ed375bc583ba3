using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Signing in through a deep link failed; ErrorCode is shown to the user on the login screen.
/// </summary>
public sealed class DeepLinkLoginErrorOccurred : IUiEvent
{
    public DeepLinkLoginErrorOccurred(string errorCode)
    {
        ErrorCode = errorCode;
    }

    public string ErrorCode { get; }
}
