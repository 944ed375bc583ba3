/*
 * One asynchronous call that shows the continuous retry reconnect toast notification.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Connection;

public interface IConnectionToastNotificationsService
{
    Task ShowContinuousRetryReconnectToastNotification();
}
