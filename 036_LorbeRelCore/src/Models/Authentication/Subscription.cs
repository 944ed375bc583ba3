/*
 * Immutable record of one subscription: its service type, a display name and optional registration
 * and expiration dates, all fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.Authentication
{
    public class Subscription
    {
        /// <summary>
        /// Leaves every property at its default, so the dates and name stay null and ServiceType
        /// keeps the enum's zero value.
        /// </summary>
        public Subscription()
        {
        }

        /// <summary>
        /// Takes ServiceName from the ServiceType member's ToString text, so the two always match
        /// for instances built this way.
        /// </summary>
        public Subscription(DateTime? registrationDate, DateTime? expirationDate, Users.Contracts.ServiceType serviceType)
            : this(serviceType.ToString(), registrationDate, expirationDate, serviceType)
        {
        }

        public Subscription(string serviceName, DateTime? registrationDate, DateTime? expirationDate, Users.Contracts.ServiceType serviceType)
        {
            ServiceName = serviceName;
            ExpirationDate = expirationDate;
            RegistrationDate = registrationDate;
            ServiceType = serviceType;
        }

        public DateTime? ExpirationDate { get; }
        public DateTime? RegistrationDate { get; }

        public Users.Contracts.ServiceType ServiceType { get; }
        public string ServiceName { get; }
    }
}
