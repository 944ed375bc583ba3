/*
 * Pauses the app kill switch until the VPN next reports a disconnected state, then unpauses it. A
 * private flag ties the two steps together. PauseForNextDisconnect sets the flag and pauses
 * through the settings manager. The state-change handler clears the flag and unpauses on the first
 * Disconnected notification that arrives while the flag is set.
 */
using LorbeRel.Core.Interfaces.KillSwitch;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.KillSwitch;

public class KillSwitchSuspendService : IKillSwitchSuspendService, IEventHandler<VpnConnectionStateChanged>
{
    /// <summary>
    /// True between a pause request and the next Disconnected notification.
    /// </summary>
    private bool _pausedUntilNextDisconnect;
    private readonly IKillSwitchSettingsManager _settingsManager;

    public KillSwitchSuspendService(IKillSwitchSettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task PauseForNextDisconnect()
    {
        // Repeated pause requests before a disconnect do nothing, so the settings manager is
        // paused only once per cycle.
        if (_pausedUntilNextDisconnect) return;

        _pausedUntilNextDisconnect = true;
        await _settingsManager.PauseAppKillSwitch();
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Other states, and disconnects with no pending pause, leave the kill switch settings
        // untouched.
        if (!_pausedUntilNextDisconnect || notification.State.State != VpnState.Disconnected) return;

        _pausedUntilNextDisconnect = false;
        await _settingsManager.UnpauseAppKillSwitch();
    }
}
