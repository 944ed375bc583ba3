/*
 * Converts dark web monitor subscriptions and breaches into list-item and state models, and
 * classifies a nullable verification status. A null status marks the primary account; any other
 * status except Verified marks an unverified one.
 */
using System.Linq;
using LorbeRel.Application.UIServices.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Models;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    internal static class MappingExtensions
    {
        /// <summary>
        /// numberOfLeaks is supplied by the caller rather than counted here.
        /// </summary>
        public static EmailListItem ToEmailListItem(this DwmSubscription subscription,
            int numberOfLeaks) => 
            new(subscription.ID, subscription.Email, subscription.VerificationStatus, numberOfLeaks);

        public static DarkWebMonitorSubscriptionState ToSubscriptionState(this EmailListItem emailListItem) =>
            new(emailListItem.SubscriptionId,
                emailListItem.EmailAddress,
                emailListItem.VerificationStatus);

        public static DarkWebMonitorSubscriptionState ToSubscriptionState(this DwmSubscription subscription) =>
            new(subscription.ID,
                subscription.Email,
                subscription.VerificationStatus);

        /// <summary>
        /// A null status returns false here, because null is what IsOfPrimaryAccount treats as the
        /// primary account; only a present status other than Verified counts as unverified.
        /// </summary>
        public static bool IsOfUnVerifiedAccount(this DwmVerificationStatus? verificationStatus) =>
        verificationStatus.HasValue && verificationStatus.Value != DwmVerificationStatus.Verified;

        public static bool IsOfPrimaryAccount(this DwmVerificationStatus? verificationStatus) =>
            verificationStatus == null;

        /// <summary>
        /// Returns a new array holding only the unacknowledged breaches, in their original order;
        /// the input array is left unchanged.
        /// </summary>
        public static DarkWebMonitorBreach[] ToActiveBreaches(this DarkWebMonitorBreach[] breaches)
        {
            return breaches.Where(b => !b.Acknowledged).ToArray();
        }
    }
}
