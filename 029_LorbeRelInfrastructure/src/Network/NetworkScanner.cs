using System;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;
using Liberation.OS.Devices;
using Liberation.OS.Devices.Interfaces;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Models.CurrentNetwork;

namespace LorbeRel.Infrastructure.Network;

/// <summary>
/// Follows the machine's adapters through the system's address and availability change events.
/// The connected network is the lowest-metric adapter that is up with a gateway, the client's own
/// tunnel adapters left out; its adapter type gives the network type. A change of that network
/// (another type, another adapter or another gateway) is reported as the old one disconnected and
/// the new one connected. Each check also refreshes the shared adapter list.
/// </summary>
public sealed class NetworkScanner : INetworkScanner, IDisposable
{
    private readonly INetworkInterfaceRepository _networkInterfaceRepository;
    private readonly IMainAdapterInformationProvider _mainAdapterInformationProvider;
    private readonly ILogger<NetworkScanner> _logger;
    private readonly object _lock = new();
    private string _connectionKey = string.Empty;

    public NetworkScanner(
        INetworkInterfaceRepository networkInterfaceRepository,
        IMainAdapterInformationProvider mainAdapterInformationProvider,
        ILogger<NetworkScanner> logger)
    {
        _networkInterfaceRepository = networkInterfaceRepository;
        _mainAdapterInformationProvider = mainAdapterInformationProvider;
        _logger = logger;

        NetworkChange.NetworkAddressChanged += OnSystemNetworkChanged;
        NetworkChange.NetworkAvailabilityChanged += OnSystemNetworkChanged;
    }

    public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;

    public event EventHandler? WifiConnected;

    public NetworkType ConnectedNetworkType { get; private set; } = NetworkType.None;

    public void CheckNetworkAdapters(bool notify)
    {
        NetworkType previousType;
        NetworkType currentType;
        bool changed;

        lock (_lock)
        {
            var (type, key) = ReadConnectedNetwork();
            previousType = ConnectedNetworkType;
            currentType = type;
            changed = key != _connectionKey;
            ConnectedNetworkType = type;
            _connectionKey = key;
        }

        if (!notify || !changed)
        {
            return;
        }

        // Raised outside the lock, so handlers may check the adapters again.
        if (previousType != NetworkType.None)
        {
            NetworkChanged?.Invoke(this, new NetworkChangedEventArgs(previousType, NetworkState.Disconnected));
        }

        if (currentType != NetworkType.None)
        {
            NetworkChanged?.Invoke(this, new NetworkChangedEventArgs(currentType, NetworkState.Connected));
            if (currentType == NetworkType.WiFi)
            {
                WifiConnected?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public void Dispose()
    {
        NetworkChange.NetworkAddressChanged -= OnSystemNetworkChanged;
        NetworkChange.NetworkAvailabilityChanged -= OnSystemNetworkChanged;
    }

    private void OnSystemNetworkChanged(object? sender, EventArgs e)
    {
        try
        {
            CheckNetworkAdapters(true);
        }
        catch (Exception ex)
        {
            // Raised on a system thread: a failing handler must not take the process down.
            _logger.LogError(ex, "Checking the network adapters after a system network change failed");
        }
    }

    /// <summary>
    /// The connected network's type and a key telling it apart from another connection of the same
    /// type; None and an empty key when no adapter reaches a gateway or the adapters can't be read.
    /// </summary>
    private (NetworkType Type, string Key) ReadConnectedNetwork()
    {
        try
        {
            _networkInterfaceRepository.UpdateCurrentNetworkInterfaces();

            var adapter = _mainAdapterInformationProvider.GetMainNetworkInterface()
                .FilteredInterfaces
                .FirstOrDefault(candidate => !IsClientTunnelAdapter(candidate));

            if (adapter is null)
            {
                return (NetworkType.None, string.Empty);
            }

            var type = ToNetworkType(adapter.NetworkInterfaceType);
            var gateway = adapter.GetIPProperties().GatewayAddresses.FirstOrDefault()?.Address;
            return (type, $"{type}|{adapter.Id}|{gateway}");
        }
        catch (Exception ex) when (ex is NetworkInformationException or PlatformNotSupportedException or InvalidOperationException)
        {
            _logger.LogWarning(ex, "The network adapters could not be read");
            return (NetworkType.None, string.Empty);
        }
    }

    private static bool IsClientTunnelAdapter(NetworkInterface adapter) =>
        string.Equals(adapter.Name, VpnAdapterInformationProvider.ValsaLiaAdapterName, StringComparison.OrdinalIgnoreCase)
        || string.Equals(adapter.Description, VpnAdapterInformationProvider.ValsaLiaAdapterName, StringComparison.OrdinalIgnoreCase)
        || adapter.Description.StartsWith(VpnAdapterInformationProvider.LorbeRelTapAdapterDescription, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Any other adapter that carries traffic (PPP, DSL, ...) counts as a wired connection.
    /// </summary>
    private static NetworkType ToNetworkType(NetworkInterfaceType type) => type switch
    {
        NetworkInterfaceType.Wireless80211 => NetworkType.WiFi,
        NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 => NetworkType.Cellular,
        _ => NetworkType.Ethernet,
    };
}
