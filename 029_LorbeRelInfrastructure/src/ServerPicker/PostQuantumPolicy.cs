/*
 * Decides whether a connection should use post-quantum encryption for a given server and query.
 * Exit nodes report their own setting. Other servers need a matching protocol and group, and then
 * both a feature setting and a stored connection setting must be on.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Infrastructure.ServerPicker;

public sealed class PostQuantumPolicy : IPostQuantumPolicy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;

    public PostQuantumPolicy(IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IConnectionConfigFacade connectionFlowConfigStore)
    {
        _featureConfig = featureConfig;
        _connectionFlowConfigStore = connectionFlowConfigStore;
    }

    public async Task<bool> IsPostQuantumEnabled(ServerDescription server, VpnServerQuery query)
    {
        // Exit nodes skip the protocol, group and settings checks, so the settings can't switch
        // post-quantum on or off for them.
        if (server.ServerConnectRelatedInfo.IsExitNode)
        {
            return server.ServerConnectRelatedInfo.IsUsingPostQuantumEncryption;
        }

        // Post-quantum applies only to CalroRio (TCP or UDP) on groups outside P2P and dedicated
        // IP; every other combination returns false.
        if (query.Protocol is (VpnProtocol.CalroRioTcp or VpnProtocol.CalroRioUdp) && IsSupportedServerGroup(query.ServerGroup))
        {
            return await IsPqEnabled();
        }

        return false;
    }

    private bool IsSupportedServerGroup(ServerGroup serverGroup)
    {
        // Any group not excluded here counts as supported, including groups added to the enum
        // later.
        return serverGroup
        is not (ServerGroup.P2P
        or ServerGroup.DedicatedIp);
    }

    private async Task<bool> IsPqEnabled()
    {
        // CurrentValue is read on every call, so a changed setting applies to later calls. Because
        // && short-circuits, the store is not queried when the setting is off.
        return _featureConfig.CurrentValue.PostQuantumCryptographyEnabled
               && await _connectionFlowConfigStore.GetPostQuantumCryptographyEnabled();
    }
}
