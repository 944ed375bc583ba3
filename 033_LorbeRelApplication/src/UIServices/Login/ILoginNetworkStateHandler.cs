/*
 * Declares a read-only flag that tells whether the login flow is currently polling for the
 * network.
 */
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Application.ViewModels.Login;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.UIServices.Login
{
    public interface ILoginNetworkStateHandler
    {
        bool IsPollingForNetwork { get; }
    }
}
