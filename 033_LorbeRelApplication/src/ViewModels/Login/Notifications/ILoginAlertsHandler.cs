/*
 * Declares subscribing to login errors, unsubscribing from them and showing the pending ones.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Login.Notifications;

public interface ILoginAlertsHandler
{
    Task SubscribeToErrors();

    Task UnsubscribeToErrors();

    Task ShowPendingErrors();
}
