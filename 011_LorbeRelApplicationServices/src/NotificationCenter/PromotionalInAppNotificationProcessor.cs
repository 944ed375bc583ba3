/*
 * Forwards each payload given to Process to the in-app notification presenter and completes when
 * the presenter's ProcessNotification task completes.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public partial class PromotionalInAppNotificationProcessor : INotificationProcessor
    {
        public async Task Process(NotificationCenterPayload payload)
        {
            await _inAppNotificationPresenter.ProcessNotification(payload);
        }
    }
}
