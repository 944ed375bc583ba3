/*
 * Declares a handler that takes one notification center payload and completes asynchronously.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface INotificationPresenter
    {
        Task ProcessNotification(NotificationCenterPayload payload);
    }
}
