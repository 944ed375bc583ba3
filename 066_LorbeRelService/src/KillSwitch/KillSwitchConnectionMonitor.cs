/*
 * Runs the kill switch's app-termination step when the VPN drops. After startup it subscribes to
 * the connection manager's status changes. Each change showing a disconnect that is not part of a
 * reconnect asks the settings manager to terminate apps if that feature is enabled.
 */
using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using IAppEvent = LorbeRel.Core.Interfaces.Startup.IAppEvent;
using LorbeRel.Core.Models.Vpn;
using VpnState = Liberation.Vpn.VPN.VpnState;

namespace LorbeRel.Service.KillSwitch;

public class KillSwitchConnectionMonitor : IAfterInit, IAppEvent
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly KillSwitchSettingsManager _killSwitchSettingsManager;

    public KillSwitchConnectionMonitor(IVpnConnectionManager vpnConnectionManager,
        KillSwitchSettingsManager killSwitchSettingsManager)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _killSwitchSettingsManager = killSwitchSettingsManager;
    }

    public Task OnAfterInit()
    {
        _vpnConnectionManager.StatusChanged += TerminateAppsOnDisconnect;
        return Task.CompletedTask;
    }

    private void TerminateAppsOnDisconnect(object sender, VpnStatusChangedEventArgs e)
    {
        // Disconnecting counts the same as Disconnected, so termination is requested as the tunnel
        // goes down. A status with IsReconnecting set, such as Disconnected during a reconnect, is
        // skipped.
        bool vpnIsDisconnected = e.Status.State == VpnState.Disconnected || e.Status.State == VpnState.Disconnecting;
        bool vpnIsReconnecting = e.Status.IsReconnecting;
        if (vpnIsDisconnected && !vpnIsReconnecting)
        {
            _killSwitchSettingsManager.TerminateAppsIfEnabled();
        }
    }
}
