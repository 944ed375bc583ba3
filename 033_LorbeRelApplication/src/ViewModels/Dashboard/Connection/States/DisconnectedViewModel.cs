/*
 * Backs the disconnected dashboard view with a connect action that reports the click and then
 * starts a quick connect. It exposes IsConnecting so the view can show progress while repeat
 * clicks are ignored.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class DisconnectedViewModel : BaseDisconnectedViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionController _vpnConnectionController;

    public bool IsConnecting
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsConnecting));
        }
    }

    public DisconnectedViewModel(
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController,
        IIPAndIspInfo ipAndIspInfo)
        : base(ipAndIspInfo)
    {
        _eventFacade = eventFacade;
        _vpnConnectionController = vpnConnectionController;
    }

    public async Task Connect()
    {
        // The event is published before the guard, so every click is reported, including clicks
        // made while a connect is already under way.
        _eventFacade.PublishAsync(new DashboardsConnectClicked()).SafeIgnore();

        if (IsConnecting)
        {
            return;
        }

        // For one click at t=0, IsConnecting turns true, the quick connect starts at 500 ms
        // without Connect waiting for it, and the finally block clears IsConnecting at about 1000
        // ms. Clicks in between only publish the event.
        try
        {
            IsConnecting = true;
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            QuickConnectAfterDelay().SafeIgnore();
        }
        finally
        {
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            IsConnecting = false;
        }
    }

    private async Task QuickConnectAfterDelay()
    {
        await _vpnConnectionController.QuickConnectAsync("dashboard_screen");
    }
}
