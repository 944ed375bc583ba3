/*
 * Rewrites a VPN server query in place when the dedicated IP or dedicated server it targets can no
 * longer be used. Each method takes the query by ref. It returns false and leaves the query
 * untouched when nothing needs to change, and returns true after replacing it with a copy built by
 * VpnServerQueryBuilder. The dedicated IP checks read the user's assigned servers and subscription
 * from the provider. The dedicated server check combines the subscription facade with the current
 * feature flag from options.
 */
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace LorbeRel.Infrastructure.Connectivity;

public sealed class VpnServerQueryHelper : IVpnServerQueryHelper
{
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger<VpnServerQueryHelper> _logger;

    public VpnServerQueryHelper(
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IUserDedicatedServerFacade userDedicatedServerFacade,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILogger<VpnServerQueryHelper> logger)
    {
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _userDedicatedServerFacade = userDedicatedServerFacade;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public bool ChangeIntoNonExpiredDedicatedIpQuery(ref VpnServerQuery query)
    {
        var isDedicatedIpServerGroup = query.ServerGroup == ServerGroup.DedicatedIp;
        var querySpecificServerID = query.SpecificServerID;
        var specificServerIsAssignedToUser = _userDedicatedIpProvider.UserDedicatedIpServers
            .Any(s => s.Id == querySpecificServerID);
        var userHasDedicatedIpSubscription = _userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;

        // A dedicated IP query is kept only when its specific server is one of the user's assigned
        // servers and the subscription is active. A SpecificServerID that is not among the
        // assigned servers fails the first condition.
        if (!isDedicatedIpServerGroup || (specificServerIsAssignedToUser && userHasDedicatedIpSubscription))
        {
            return false;
        }

        // Without any assigned dedicated IPs or without a subscription, the query falls back to
        // the standard group and its specific server is cleared.
        if (!_userDedicatedIpProvider.UserHasDedicatedIps || !userHasDedicatedIpSubscription)
        {
            query = new VpnServerQueryBuilder(query)
                .OfServerGroup(ServerGroup.Standard)
                .InSpecificServer(null)
                .Build();
        }
        else if (_userDedicatedIpProvider.UserHasDedicatedIps && !specificServerIsAssignedToUser)
        {
            // Reaching this branch means the user has both dedicated IPs and a subscription, so
            // the requested server was the unassigned one. The query stays in the dedicated IP
            // group but is pinned to the user's first assigned server. Example: requested server 7
            // with assigned servers 3 and 5 becomes server 3.
            query = new VpnServerQueryBuilder(query)
                .InSpecificServer(_userDedicatedIpProvider.UserDedicatedIpServers?.First().Id)
                .Build();
        }

        return true;
    }

    public bool ChangeIntoStandardIfDedicatedIpExpired(ref VpnServerQuery query)
    {
        var isDedicatedIpServerGroup = query.ServerGroup == ServerGroup.DedicatedIp;
        var querySpecificServerID = query.SpecificServerID;
        var specificServerIsAssignedToUser = _userDedicatedIpProvider.UserDedicatedIpServers
            .Any(s => s.Id == querySpecificServerID);
        var userHasDedicatedIpSubscription = _userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;

        if (!isDedicatedIpServerGroup || (specificServerIsAssignedToUser && userHasDedicatedIpSubscription))
        {
            return false;
        }

        // Unlike ChangeIntoNonExpiredDedicatedIpQuery, every query that fails the check goes to
        // the standard group, even when the user owns other dedicated IPs.
        query = new VpnServerQueryBuilder(query)
            .OfServerGroup(ServerGroup.Standard)
            .InSpecificServer(null)
            .Build();

        return true;
    }

    public bool ChangeIntoStandardIfDedicatedServerExpired(ref VpnServerQuery query)
    {
        if (query.ServerGroup != ServerGroup.DedicatedServer)
        {
            return false;
        }

        var isSubscriptionAvailable = _userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable();
        var isFeatureEnabled = _featureConfig.CurrentValue.AreDedicatedServersEnabled;
        // The subscription and the feature flag must both hold. If either is false, the query is
        // rebuilt with the builder's default connection settings and the reason is logged.
        if (isSubscriptionAvailable && isFeatureEnabled)
        {
            return false;
        }

        _logger.LogInformation($"Dedicated server preferred location is no longer valid (subscription={isSubscriptionAvailable}, featureEnabled={isFeatureEnabled}).");
        query = new VpnServerQueryBuilder(query)
            .ForDefaultConnection()
            .Build();
        return true;
    }
}
