/*
 * Reports the first reason found that the service is currently in use, or None when no reason
 * applies. The checks run in a fixed order: VPN busy, Meshnet on, split tunneling on, and then
 * either kill switch on. VPN and Meshnet state come over pipe discovery IPC, split tunneling comes
 * from app settings, and kill switch comes from its settings manager. Checking stops at the first
 * hit, so later sources are not queried.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Discovery;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.ServiceProxy.Meshnet;

namespace LorbeRel.Application.Services.Resiliency;

public class OldPipesServiceRestartChecker : IOldPipesServiceRestartChecker
{
    private readonly IPipeDiscovery _discoveryOld;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ILogger<OldPipesServiceRestartChecker> _logger;

    public OldPipesServiceRestartChecker(
        IPipeDiscovery discoveryOld,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IAppSettingsManager appSettingsManager,
        ILogger<OldPipesServiceRestartChecker> logger)
    {
        _discoveryOld = discoveryOld;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _appSettingsManager = appSettingsManager;
        _logger = logger;
    }

    public async Task<ServiceUsageState> GetServiceUsageState()
    {
        // The order decides which state is reported when several apply. For example, a busy VPN
        // with the kill switch on returns VpnBusy.
        if (await IsVpnBusy())
        {
            return ServiceUsageState.VpnBusy;
        }

        if (await IsMeshnetEnabled())
        {
            return ServiceUsageState.MeshnetEnabled;
        }

        if (IsSplitTunnelingEnabled())
        {
            return ServiceUsageState.SplitTunnelingEnabled;
        }

        if (await IsKillSwitchEnabled())
        {
            return ServiceUsageState.KillSwitchEnabled;
        }

        return ServiceUsageState.None;
    }

    private async Task<bool> IsKillSwitchEnabled()
    {
        _logger.LogInformation("[OldNewPipes] Checking IsAppKillSwitchEnabled.");
        // The || short-circuits, so the internet kill switch is read only when the app kill switch
        // is off.
        return await _killSwitchSettingsManager.IsAppKillSwitchEnabled() || _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
    }

    private async Task<bool> IsVpnBusy()
    {
        _logger.LogInformation("[OldNewPipes] Checking IsVpnBusy.");
        // A null response counts as busy. Any State other than the enum's default value also
        // counts as busy, so only a response whose State equals default is treated as idle.
        var connectionStatus = await _discoveryOld.GetCaller<IVpnConnectionManagerGrpcV2>()
            .InvokeFirstOrDefault<ConnectionStatusResponse>(c => c.GetCurrentConnection(), null);
        _logger.LogInformation("[OldNewPipes] VPN State: {VpnState}", connectionStatus?.State);
        return connectionStatus is null || connectionStatus.State != default;
    }

    private async Task<bool> IsMeshnetEnabled()
    {
        _logger.LogInformation("[OldNewPipes] Checking IsMeshnetEnabled.");
        // Only Enabled and Connected report Meshnet as on. Any other returned value, including
        // whatever comes back for the default fallback, reports it as off.
        var meshnetState = await _discoveryOld.GetCaller<IMeshnetManagerTunnelGrpc>()
            .InvokeFirstOrDefault<MeshnetState>(c => c.GetMeshnetState(), default);
        _logger.LogInformation("[OldNewPipes] Meshnet State: {MeshnetState}", meshnetState);
        return meshnetState is MeshnetState.Enabled or MeshnetState.Connected;
    }

    private bool IsSplitTunnelingEnabled()
    {
        _logger.LogInformation("[OldNewPipes] Checking IsSplitTunnelingEnabled.");
        // Unlike the VPN and Meshnet checks, this one reads stored app settings with no IPC call,
        // so it is not awaited.
        return _appSettingsManager.Get().IsSplitTunnelingEnabled;
    }
}
