/*
 * Onboarding event with no state, identified only by its type.
 */
using LorbeRel.Core.Models;

namespace LorbeRel.Core.Models.Notifications.Onboarding
{
    public sealed class PaySuccessNotification : Event
    {
        public PaySuccessNotification()
        {
        }
    }
}
