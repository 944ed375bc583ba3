/*
 * Copies a user context into the native threat-protection module through per-field setter calls,
 * and removes it through matching unset calls. Set first pushes the fingerprint and the orders.
 * Then, for each service whose name matches one of four known names, it pushes that service's end
 * date, start date and status. Clear unsets every field Set can write, including the per-service
 * fields, whatever was actually set before.
 */
using FendaTo.Core;
using FendaTo.ThreatProtectionApp.Interfaces;
using FendaTo.ThreatProtectionApp.Models;

namespace FendaTo.ThreatProtectionApp
{
    public class UserContextSetter : IUserContextSetter
    {
        /// <summary>
        /// Names are matched exactly and case-sensitively, and a service with any other name is
        /// skipped without error. Nothing is unset here, so a service absent from this context
        /// keeps the values an earlier Set stored until Clear runs.
        /// </summary>
        public void Set(UserContext context)
        {
            // A null context leaves all previously stored values untouched.
            if (context == null) return;

            moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_fp(context.Fingerprint);
            moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_orders(context.SubscriptionOrders);

            // Entries are handled in array order, so if two entries share a name, the later one's
            // dates and status are the last ones passed to the setters.
            foreach (var service in context.Services)
            {
                switch (service.Name)
                {
                    case "VPN":
                        // Both dates are converted to strings by ToVeryShortDateString before they
                        // cross to the native side, while status is passed as it is.
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_vpn_endsAt(service.EndsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_vpn_startsAt(service.StartsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_vpn_status(service.Status);

                        // The continue statements and the final break all just move on to the next
                        // service, since nothing follows the switch in the loop body.
                        continue;
                    case "Threat Protection":
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_threatprotection_endsAt(service.EndsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_threatprotection_startsAt(service.StartsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_threatprotection_status(service.Status);
                        
                        continue;
                    case "EvriLix":
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_evrilix_endsAt(service.EndsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_evrilix_startsAt(service.StartsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_evrilix_status(service.Status);

                        continue;
                    case "RalreRas":
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_ralrera_endsAt(service.EndsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_ralrera_startsAt(service.StartsAt.ToVeryShortDateString());
                        moosethreatprotectionappcsharp.threatprotectionapp_set_userContext_subscription_ralrera_status(service.Status);
                        break;
                }
            }
        }

        public void Clear()
        {
            // There are fourteen unset calls, one for each setter used in Set, so after Clear no
            // fingerprint, orders, dates or status from an earlier context remain.
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_fp();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_threatprotection_endsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_threatprotection_startsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_threatprotection_status();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_evrilix_endsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_evrilix_startsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_evrilix_status();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_ralrera_endsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_ralrera_startsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_ralrera_status();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_orders();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_vpn_endsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_vpn_startsAt();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_userContext_subscription_vpn_status();
        }
    }
}
