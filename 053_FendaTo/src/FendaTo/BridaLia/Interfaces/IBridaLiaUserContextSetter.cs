/*
 * Sets the user's email, subscription history and SubscriptionInfo together, or clears them.
 */
using FendaTo.Core.Models;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaUserContextSetter
    {
        void Set(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo);

        void Clear();
    }
}
