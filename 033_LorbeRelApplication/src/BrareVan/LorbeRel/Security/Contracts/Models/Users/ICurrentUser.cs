/*
 * Holds the signed-in User, which SetUser replaces, and answers login, status and subscription
 * queries against it. ServiceIsAvailable and IsServiceSubscriptionExpired accept any ServiceType,
 * while the named methods each cover one specific service. IsStatusEqual compares a given user
 * with the stored one. It also lists the user's dedicated servers and dedicated IP servers.
 */
using System.Collections.Generic;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users;

/// <summary>
/// The account currently signed in, and the subscription questions the app asks about it.
/// </summary>
public interface ICurrentUser
{
    User User { get; }

    IReadOnlyList<DedicatedServer> DedicatedServers { get; }

    DedicatedIPServer[] DedicatedIpServers { get; }

    void SetUser(User user);

    bool IsLoggedIn();

    bool IsStatusEqual(User user);

    bool ServiceIsAvailable(ServiceType serviceType);

    bool IsServiceSubscriptionExpired(ServiceType serviceType);

    bool HasAnyActiveSubscription();

    bool IsVpnSubscriptionActive();

    bool IsVpnSubscriptionExpired();

    bool IsNotYetActivatedVpnSubscription();

    bool IsMeshnetSubscriptionActive();

    bool IsThreatProtectionSubscriptionActive();

    bool IsMonitorProSubscriptionActive();
}
