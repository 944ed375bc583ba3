/*
 * Holds one user's fingerprint, subscription orders and per-service descriptors for passing on
 * together.
 */
using FendaTo.Core.Models;

namespace FendaTo.ThreatProtectionApp.Models
{
    public class UserContext
    {
        public string Fingerprint { get; set; }
        public string SubscriptionOrders { get; set; }
        public ServiceDescriptor[] Services { get; set; }
    }
}
