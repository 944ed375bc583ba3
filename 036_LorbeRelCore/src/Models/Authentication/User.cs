using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Core.Models.Authentication
{
    /// <summary>
    /// The signed-in user: account id and name, the VPN credentials, and the subscriptions whose
    /// dates decide which services the user may use.
    /// </summary>
    public class User
    {
        public User(int id, Credentials vpnCredentials, string name, params Subscription[] subscriptions)
        {
            Id = id;
            VpnCredentials = vpnCredentials;
            Name = name;
            Email = name;
            Subscriptions = subscriptions ?? Array.Empty<Subscription>();
        }

        public int Id { get; }

        public string Name { get; }

        /// <summary>
        /// The account's e-mail address, which is also its user name.
        /// </summary>
        public string Email { get; init; }

        public Credentials VpnCredentials { get; }

        public IReadOnlyList<Subscription> Subscriptions { get; }

        /// <summary>
        /// The earliest registration date among the subscriptions; null when none has one.
        /// </summary>
        public DateTime? RegistrationDate => Subscriptions.Min(s => s.RegistrationDate);

        /// <summary>
        /// An account exists behind the user (its id is set).
        /// </summary>
        public virtual bool IsLoggedIn() => Id > 0;

        public virtual bool IsAuthenticated() => true;

        public virtual bool IsSubscriptionActive() => IsVpnSubscriptionActive();

        /// <summary>
        /// The user has never had a VPN subscription.
        /// </summary>
        public virtual bool IsNew() => IsNotYetActivatedVpnSubscription();

        /// <summary>
        /// The account data holds no password expiry, so a password never counts as expired.
        /// </summary>
        public virtual bool IsPasswordExpired() => false;

        public bool IsVpnSubscriptionActive() => ServiceIsAvailable(ServiceType.Vpn);

        /// <summary>
        /// No VPN subscription has ever been given an expiration date.
        /// </summary>
        public bool IsNotYetActivatedVpnSubscription() =>
            !Subscriptions.Any(s => s.ServiceType == ServiceType.Vpn && s.ExpirationDate.HasValue);

        public bool HasAnyActiveSubscription() => Subscriptions.Any(IsActive);

        /// <summary>
        /// A subscription to the service runs past the current time.
        /// </summary>
        public bool ServiceIsAvailable(ServiceType serviceType) =>
            Subscriptions.Any(s => s.ServiceType == serviceType && IsActive(s));

        private static bool IsActive(Subscription subscription) =>
            subscription.ExpirationDate is { } expiration && expiration.ToUniversalTime() > DateTime.UtcNow;
    }
}
