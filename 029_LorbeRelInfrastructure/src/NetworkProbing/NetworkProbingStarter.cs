/*
 * Decides when network probing runs and starts each flow without awaiting it. Three triggers
 * exist: the first time the service reports Running, the disconnected flow runs once with the
 * AppStartup trigger; every network change from the scanner starts both flows; and a VPN state
 * change into Connected starts the connected flow after a 2 second delay. Weight places this step
 * among the other ordered startup steps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Startup.Ordering;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.NetworkProbing.Analytics;
using LorbeRel.Core.Interfaces.Network;

namespace LorbeRel.Infrastructure.NetworkProbing;

public class NetworkProbingStarter : LorbeRel.Core.Contracts.Interfaces.Startup.IOnServiceStatusChange, IOrderedStep, BrareVan.Communication.InProcess.IEventHandler<BrareVan.LorbeRel.Vpn.Contracts.Notifications.VpnConnectionStateChanged>
{
    private readonly INetworkProbing _networkProbing;
    /// <summary>
    /// Gives the new connection time to settle before the connected flow probes through it.
    /// </summary>
    private readonly TimeSpan _probingDelayAfterNetworkChanges = TimeSpan.FromSeconds(2.0);

    /// <summary>
    /// Set before the flow starts, so later Running notifications never start another startup run.
    /// </summary>
    private bool _probingAfterStartupExecuted;

    /// <summary>
    /// Starts as Connected, so a first Connected notification is treated as no change and does not
    /// probe.
    /// </summary>
    private VpnState _lastVpnState = VpnState.Connected;

    public int Weight => SequentialAppEventWeight.NetworkProbingStarter;

    public NetworkProbingStarter(INetworkProbing networkProbing, INetworkScanner networkScanner)
    {
        _networkProbing = networkProbing;
        // The handler is subscribed for the lifetime of the scanner; each event starts two
        // unawaited flows.
        networkScanner.NetworkChanged += NetworkScannerOnNetworkChanged;
    }

    public Task OnServiceStatusChanged(LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatusChangedArguments status, CancellationToken cancellationToken)
    {
        if (_probingAfterStartupExecuted || status.Status != LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus.Running)
        {
            return Task.CompletedTask;
        }

        _probingAfterStartupExecuted = true;
        _networkProbing.VpnDisconnectedProbingFlow(ExecutionTrigger.AppStartup).SafeIgnore();
        return Task.CompletedTask;
    }

    private void NetworkScannerOnNetworkChanged(object? sender, LorbeRel.Core.Models.CurrentNetwork.NetworkChangedEventArgs e)
    {
        // The disconnected flow is started first, but neither is awaited, so the two flows can
        // overlap.
        _networkProbing.VpnDisconnectedProbingFlow(ExecutionTrigger.NetworkChanged).SafeIgnore();
        _networkProbing.VpnConnectedProbingFlow(ExecutionTrigger.NetworkChanged).SafeIgnore();
    }

    public async Task Handle(BrareVan.LorbeRel.Vpn.Contracts.Notifications.VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Only a transition into Connected probes; any other state, or a repeated Connected, just
        // records the state. For example, the sequence Connected, Disconnected, Connected probes
        // once, on the third notification.
        if (notification.State.State != VpnState.Connected || _lastVpnState == notification.State.State)
        {
            _lastVpnState = notification.State.State;
            return;
        }

        // Recorded before the delay, so a duplicate Connected arriving during the wait is ignored.
        _lastVpnState = notification.State.State;
        // No cancellation token is passed, so the delay always runs to completion.
        await Task.Delay(_probingDelayAfterNetworkChanges);
        _networkProbing.VpnConnectedProbingFlow(ExecutionTrigger.VpnConnected).SafeIgnore();
    }
}
