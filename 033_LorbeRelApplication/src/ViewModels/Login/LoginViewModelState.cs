/*
 * Distinguishes the login view model's default state from its no-network state.
 */
using LorbeRel.Application.ViewModels.Login.Notifications;

namespace LorbeRel.Application.ViewModels.Login;

public enum LoginViewModelState
{
    Default,
    NoNetwork
}
