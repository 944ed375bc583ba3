using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;

namespace LorbeRel.Core.Models.Authentication;

/// <summary>
/// The signed-in account as the app sees it: identity plus the subscriptions the account holds.
/// A service counts as available only while one of its subscriptions has not expired.
/// </summary>
public class User
{
    public User(int id, Credentials credentials, string name, params Subscription[] subscriptions)
    {
        Id = id;
        VpnCredentials = credentials;
        Name = name;
        Subscriptions = subscriptions ?? Array.Empty<Subscription>();
    }

    public int Id { get; }

    public Credentials VpnCredentials { get; }

    public string Name { get; }

    public string Email { get; init; } = string.Empty;

    public string Uuid { get; init; } = string.Empty;

    public DateTime? RegistrationDate { get; init; }

    public DateTime? PasswordExpiresAt { get; init; }

    public IReadOnlyList<Subscription> Subscriptions { get; }

    public IReadOnlyList<Purchase> Purchases { get; init; } = Array.Empty<Purchase>();

    public virtual bool IsLoggedIn() => true;

    public virtual bool IsAuthenticated() => true;

    public virtual bool IsSubscriptionActive() => IsVpnSubscriptionActive();

    public virtual bool IsNew() => Subscriptions.All(s => s.ExpirationDate is null);

    public virtual bool IsPasswordExpired() => PasswordExpiresAt is { } expiresAt && expiresAt <= DateTime.UtcNow;

    public bool ServiceIsAvailable(ServiceType serviceType) =>
        Subscriptions.Any(s => s.ServiceType == serviceType && s.ExpirationDate > DateTime.UtcNow);

    public bool IsServiceSubscriptionExpired(ServiceType serviceType) =>
        Subscriptions.Any(s => s.ServiceType == serviceType) && !ServiceIsAvailable(serviceType);

    public bool IsVpnSubscriptionActive() => ServiceIsAvailable(ServiceType.Vpn);

    public bool IsVpnSubscriptionExpired() => IsServiceSubscriptionExpired(ServiceType.Vpn);

    /// <summary>
    /// A VPN subscription that is bought but whose period has not started yet.
    /// </summary>
    public bool IsNotYetActivatedVpnSubscription() =>
        Subscriptions.Any(s => s.ServiceType == ServiceType.Vpn && s.RegistrationDate > DateTime.UtcNow);

    public bool HasAnyActiveSubscription() => Subscriptions.Any(s => s.ExpirationDate > DateTime.UtcNow);

    /// <summary>
    /// A copy of this user that also carries the account's purchases.
    /// </summary>
    public User WithPurchases(Purchase[] purchases) =>
        new(Id, VpnCredentials, Name, Subscriptions.ToArray())
        {
            Email = Email,
            Uuid = Uuid,
            RegistrationDate = RegistrationDate,
            PasswordExpiresAt = PasswordExpiresAt,
            Purchases = purchases
        };
}
