/*
 * Shows the connected state for a Meshnet device, adding a device name and an operating system to
 * the shared connected-panel behaviour. The constructor only forwards its dependencies to the base
 * class. Two internal chained methods set the values, and each setter raises a change notification
 * only when the value actually differs.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BrareVan.Communication.InProcess;
using System;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public class ConnectedToMeshnetViewModel : BaseConnectedViewModel
{
    public ConnectedToMeshnetViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        IMessagingBus messagingBus,
        IIPAndIspInfo ipAndIspInfo,
        ICommandFactory commandFactory,
        ILogger<BaseConnectedViewModel> logger)
        : base(
            vpnConnectionPauseService,
            featureConfig,
            eventFacade,
            connectionPauseTimerService,
            messagingBus,
            ipAndIspInfo,
            commandFactory,
            logger)
    {
    }

    /// <summary>
    /// Holds the enum's default value until ToOperatingSystem is called.
    /// </summary>
    private MeshnetOsType _osType;
    /// <summary>
    /// Shown as "Unknown" until WithServer supplies a name.
    /// </summary>
    private string _deviceName = "Unknown";

    /// <summary>
    /// Gets the device name.
    /// </summary>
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
            NotifyOfPropertyChange(nameof(DeviceName));
        }
    }

    /// <summary>
    /// Gets the operating system.
    /// </summary>
    public MeshnetOsType OsType
    {
        get => _osType;
        private set
        {
            if (_osType == value)
            {
                return;
            }

            _osType = value;
            NotifyOfPropertyChange(nameof(OsType));
        }
    }

    /// <summary>
    /// The name passed here becomes DeviceName. Returning this lets the call be chained with
    /// ToOperatingSystem.
    /// </summary>
    internal ConnectedToMeshnetViewModel WithServer(string serverName)
    {
        DeviceName = serverName;
        return this;
    }

    internal ConnectedToMeshnetViewModel ToOperatingSystem(MeshnetOsType osType)
    {
        OsType = osType;
        return this;
    }
}
