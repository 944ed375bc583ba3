using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;

namespace Liberation.Vpn.VPN;

/// <summary>
/// Holds a VPN manager per technology (keyed by the technology's description) and sends connect
/// and disconnect requests to the active one; its events are passed on from the active manager.
/// </summary>
public class VpnConnectionManager : IVpnConnectionManager
{
    private readonly Dictionary<string, IVpnManager> _vpnManagers = new();
    private IVpnManager _activeVpnManager;

    public VpnStatus VpnStatus => _activeVpnManager?.Status ?? new VpnStatus();

    public DateTime ConnectionStartDate { get; private set; }

    public long ConnectionCancelDuration => _activeVpnManager?.ConnectionCancelDuration ?? 0;

    public event EventHandler<VpnStatusChangedEventArgs> StatusChanged;
    public event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured;
    public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

    public void RegisterVpnConnectionManager(string vpnTechnology, IVpnManager vpnManager)
    {
        _vpnManagers[vpnTechnology] = vpnManager;
        vpnManager.StatusChanged += (_, e) => Raise(vpnManager, StatusChanged, e);
        vpnManager.ErrorOccured += (_, e) => Raise(vpnManager, ErrorOccured, e);
        vpnManager.VpnReconnectOnErrorOccurred += (_, e) => Raise(vpnManager, VpnReconnectOnErrorOccurred, e);
    }

    /// <summary>
    /// Makes the technology's manager the active one and initializes it; a technology that was
    /// never registered throws KeyNotFoundException.
    /// </summary>
    public async Task UpdateActiveVpnConnectionManager(string vpnTechnology)
    {
        var vpnManager = _vpnManagers[vpnTechnology];
        if (ReferenceEquals(vpnManager, _activeVpnManager))
        {
            return;
        }

        _activeVpnManager = vpnManager;
        await vpnManager.Initialize();
    }

    /// <summary>
    /// The connection's protocol names its technology (the client service passes the protocol's
    /// description), so that technology's manager becomes the active one first.
    /// </summary>
    public async Task Connect(VpnConnection connection)
    {
        if (connection.Protocol != null)
        {
            await UpdateActiveVpnConnectionManager(connection.Protocol);
        }

        if (_activeVpnManager == null)
        {
            throw new InvalidOperationException("No VPN technology is active.");
        }

        ConnectionStartDate = DateTime.UtcNow;
        await _activeVpnManager.Connect(connection, CancellationToken.None);
    }

    public Task Disconnect() => _activeVpnManager?.Disconnect() ?? Task.CompletedTask;

    public async Task DeinitializeAdapters()
    {
        foreach (var vpnManager in _vpnManagers.Values)
        {
            await vpnManager.Deinitialize();
        }
    }

    private void Raise<TArgs>(IVpnManager sender, EventHandler<TArgs> handler, TArgs args)
    {
        if (ReferenceEquals(sender, _activeVpnManager))
        {
            handler?.Invoke(this, args);
        }
    }
}
