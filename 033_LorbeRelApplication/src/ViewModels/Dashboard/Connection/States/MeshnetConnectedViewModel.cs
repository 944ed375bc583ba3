/*
 * A connected-state screen for meshnet connections that adds a device name to the behaviour of its
 * base class, which receives every constructor dependency unchanged. The name starts as "Unknown"
 * and is replaced through WithServer, which returns the same instance so the call can be chained
 * right after construction.
 */
using System;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.Connection.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class MeshnetConnectedViewModel : BaseConnectedViewModel
{
    private string _deviceName;

    public string DeviceName
    {
        get => _deviceName;
        private set
        {
            if (string.Equals(_deviceName, value, StringComparison.Ordinal))
            {
                return;
            }

            _deviceName = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetConnectedViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService
        , IVpnConnectionController vpnConnectionController
        , IEventFacade eventFacade
        , IConnectionPauseTimerService connectionPauseTimerService
        , IMessagingBus messagingBus
        , LorbeRel.Application.UIServices.Dashboards.IpInfo.IIPAndIspInfo serverIpInfoViewModel) : base(vpnConnectionPauseService,
        vpnConnectionController,
        eventFacade,
        connectionPauseTimerService,
        messagingBus,
        serverIpInfoViewModel)
    {
        DeviceName = "Unknown"; 
    }

    internal MeshnetConnectedViewModel WithServer(string serverName)
    {
        // Passing the name already shown raises no notification, because the setter compares
        // ordinally and returns early.
        DeviceName = serverName;
        return this;
    }
}
