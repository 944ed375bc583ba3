using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users;

#nullable enable
/// <summary>
/// The account the current user manager last set; until then nobody is signed in. Every
/// subscription answer is read from the account's own subscriptions, so an expired or missing
/// subscription answers inactive.
/// </summary>
/// <remarks>
/// No part holds the account's dedicated IP or dedicated server list (the account data the app
/// reads carries neither), so both lists stay empty and the dedicated IP and dedicated server
/// screens show the account as owning none.
/// </remarks>
public sealed class SignedInUser : ICurrentUser
{
    private volatile User _user = new UnknownUser();

    public User User => _user;

    public IReadOnlyList<DedicatedServer> DedicatedServers { get; } = Array.Empty<DedicatedServer>();

    public DedicatedIPServer[] DedicatedIpServers { get; } = Array.Empty<DedicatedIPServer>();

    public void SetUser(User user) => _user = user ?? new UnknownUser();

    public bool IsLoggedIn() => _user.IsLoggedIn();

    /// <summary>
    /// The same account with the same subscriptions (service and expiry) as the given one.
    /// </summary>
    public bool IsStatusEqual(User user)
    {
        var current = _user;
        if (user is null || user.Id != current.Id || user.IsLoggedIn() != current.IsLoggedIn())
        {
            return false;
        }

        static IEnumerable<(ServiceType, DateTime?, DateTime?)> Status(User u) =>
            u.Subscriptions.Select(s => (s.ServiceType, s.RegistrationDate, s.ExpirationDate)).OrderBy(s => s);

        return Status(current).SequenceEqual(Status(user));
    }

    public bool ServiceIsAvailable(ServiceType serviceType) => _user.ServiceIsAvailable(serviceType);

    public bool IsServiceSubscriptionExpired(ServiceType serviceType) => _user.IsServiceSubscriptionExpired(serviceType);

    public bool HasAnyActiveSubscription() => _user.HasAnyActiveSubscription();

    public bool IsVpnSubscriptionActive() => _user.IsVpnSubscriptionActive();

    public bool IsVpnSubscriptionExpired() => _user.IsVpnSubscriptionExpired();

    public bool IsNotYetActivatedVpnSubscription() => _user.IsNotYetActivatedVpnSubscription();

    public bool IsMeshnetSubscriptionActive() => _user.ServiceIsAvailable(ServiceType.Meshnet);

    public bool IsThreatProtectionSubscriptionActive() => _user.ServiceIsAvailable(ServiceType.ThreatProtection);

    /// <summary>
    /// No service type of the account data stands for Monitor Pro, so no subscription of the
    /// account can make it active.
    /// </summary>
    public bool IsMonitorProSubscriptionActive() => false;
}
#nullable restore
