/*
 * Lists the login progress states; NotInitiated comes first and is the default value.
 */
namespace LorbeRel.Application.ViewModels.Login;

public enum LoginStatus
{
    NotInitiated,
    Connecting,
    ConnectingNoNet,
    FailedToConnect
}
