using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Settings;
using IPacketDivertManager = global::Liberation.PacketDivert.IPacketDivertManager;
using AssignedIpInformation = global::Liberation.Vpn.VPN.AssignedIpInformation;
using StoredModels = LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.SplitTunneling;

/// <summary>
/// Stores the client's split tunnelling settings and applies them to the packet divert driver
/// while the tunnel is up; new settings take effect at once when connected.
/// </summary>
public class SplitTunnelingService : ISplitTunnelingService
{
    private readonly ISettingsManager _settingsManager;
    private readonly ISplitTunnelingSettingsProvider _settingsProvider;
    private readonly IPacketDivertManager _packetDivertManager;
    private readonly ICrashReporting _crashReporting;
    private readonly ILogger<SplitTunnelingService> _log;
    private readonly object _lock = new();
    private (AssignedIpInformation AssignedIp, NetworkAdapterInformation MainAdapter)? _connection;

    public SplitTunnelingService(
        ISettingsManager settingsManager,
        ISplitTunnelingSettingsProvider settingsProvider,
        IPacketDivertManager packetDivertManager,
        ICrashReporting crashReporting,
        ILogger<SplitTunnelingService> log)
    {
        _settingsManager = settingsManager;
        _settingsProvider = settingsProvider;
        _packetDivertManager = packetDivertManager;
        _crashReporting = crashReporting;
        _log = log;
    }

    public void SetSplitTunnelingSettings(Contracts.Models.SplitTunnelingSettings settings, string currentRunningClientApp)
    {
        _settingsProvider.CurrentRunningClientApp = currentRunningClientApp;
        _settingsManager.SetSplitTunnelingSettings(new StoredModels.SplitTunnelingSettings
        {
            IsEnabled = settings.IsEnabled,
            Mode = settings.Mode,
            Apps = settings.Apps.Select(app => new StoredModels.AppInfo
            {
                Name = app.Name,
                Path = app.Path,
                StartupArgs = app.StartupArgs,
                AppType = app.AppType
            }).ToArray()
        });

        var connection = _connection;
        if (connection != null)
        {
            ApplySplitTunneling(connection.Value.AssignedIp, connection.Value.MainAdapter);
        }
    }

    /// <summary>
    /// Ready when the packet divert driver answers.
    /// </summary>
    public SplitTunnelingStatus GetSplitTunnelingStatus()
    {
        try
        {
            _packetDivertManager.GetVersion();
            return SplitTunnelingStatus.Ready;
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Packet divert driver does not answer");
            return SplitTunnelingStatus.DriverNotInstalled;
        }
    }

    public void ApplySplitTunneling(AssignedIpInformation assignedIpInformation, NetworkAdapterInformation mainNetworkAdapterInformation)
    {
        lock (_lock)
        {
            _connection = (assignedIpInformation, mainNetworkAdapterInformation);
            var settings = _settingsManager.GetSplitTunnelingSettings();
            try
            {
                if (!settings.IsEnabled || settings.Mode == ServiceSplitTunnelingMode.Off)
                {
                    _packetDivertManager.DisableSplitTunneling();
                    return;
                }

                _log.LogInformation("Enabling split tunneling ({mode}, {count} apps)", settings.Mode, settings.Apps.Length);
                _packetDivertManager.EnableSplitTunneling(
                    _settingsProvider.CreateSplitTunnelingLiberationSettings(mainNetworkAdapterInformation, settings, assignedIpInformation));
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to apply split tunneling");
                _crashReporting.SendException(new SplitTunnelingException("Failed to apply split tunneling", ex));
            }
        }
    }

    /// <summary>
    /// The same as ApplySplitTunneling; the VPN manager's name for it.
    /// </summary>
    public void TurnOnSplitTunneling(AssignedIpInformation assignedIpInformation, NetworkAdapterInformation mainNetworkAdapterInformation)
        => ApplySplitTunneling(assignedIpInformation, mainNetworkAdapterInformation);

    public void DisableDisconnectedSplitTunneling()
    {
        lock (_lock)
        {
            _connection = null;
            try
            {
                _packetDivertManager.DisableSplitTunneling();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to disable split tunneling");
                _crashReporting.SendException(new SplitTunnelingException("Failed to disable split tunneling", ex));
            }
        }
    }
}
