/*
 * Gathers the current conditions that decide whether the background service can be restarted
 * silently. GetServiceUsageBlockers reads the VPN state synchronously. It then awaits the Meshnet,
 * split tunneling and kill switch checks one after another and packs the five values into a
 * ServiceUsageBlockers result. The class holds no state beyond its injected collaborators, so each
 * call reflects the values at that moment.
 */
#nullable disable
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Services.Resiliency;

public class SilentServiceRestartChecker : ISilentServiceRestartChecker
{
    private readonly ISplitTunnelingConfigFacade _splitTunnelingConfig;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IMeshnetService _meshnetService;

    public SilentServiceRestartChecker(ISplitTunnelingConfigFacade splitTunnelingConfig,
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IVpnConnectionStateService vpnConnectionStateService,
        IMeshnetService meshnetService)
    {
        _splitTunnelingConfig = splitTunnelingConfig;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _vpnConnectionStateService = vpnConnectionStateService;
        _meshnetService = meshnetService;
    }

    public async Task<ServiceUsageBlockers> GetServiceUsageBlockers()
    {
        var vpnState = _vpnConnectionStateService.VpnState;
        // Any state other than Disconnected counts as connected, so a transitional state also
        // reports true here.
        var vpnConnected = vpnState != global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected;
        var meshnetEnabled = await IsMeshnetEnabled();
        var splitTunnelingEnabled = await IsSplitTunnelingEnabled().ConfigureAwait(false);
        var killSwitchEnabled = await IsKillSwitchEnabled().ConfigureAwait(false);

        return new ServiceUsageBlockers(
            vpnState,
            vpnConnected,
            meshnetEnabled,
            splitTunnelingEnabled,
            killSwitchEnabled
        );
    }

    private async Task<bool> IsKillSwitchEnabled()
    {
        // The app kill switch is checked first. The internet kill switch is queried only when the
        // app one is off, so either switch being on yields true.
        var enabled = await _killSwitchSettingsManager.IsAppKillSwitchEnabled().ConfigureAwait(false);
        if (!enabled)
        {
            enabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled().ConfigureAwait(false);
        }

        return enabled;
    }

    private async Task<bool> IsMeshnetEnabled()
    {
        var state = await _meshnetService.GetMeshnetState();
        // Only Enabled and Connected count; every other Meshnet state is reported as not enabled.
        return state is MeshnetState.Enabled or MeshnetState.Connected;
    }

    private Task<bool> IsSplitTunnelingEnabled()
        => _splitTunnelingConfig.GetIsEnabled();
}
