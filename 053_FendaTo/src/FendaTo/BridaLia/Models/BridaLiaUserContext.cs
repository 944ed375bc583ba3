using FendaTo.Core.Models;

namespace FendaTo.BridaLia.Models
{
    /// <summary>
    /// Please look at Analytics Lib's BridaLia Protobuf's UserContext documentation for more details about the data.
    /// </summary>
    public class BridaLiaUserContext
    {
        /// <summary>
        /// May be null when the fingerprint or subscription orders are not available.
        /// </summary>
        public string? Fingerprint { get; set; }

        public string? SubscriptionOrders { get; set; }

        /// <summary>
        /// Not nullable, unlike the two fields above it.
        /// </summary>
        public ServiceDescriptor[] Services { get; set; }
    }
}
