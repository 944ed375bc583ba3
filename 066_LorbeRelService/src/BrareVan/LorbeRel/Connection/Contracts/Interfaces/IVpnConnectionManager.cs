using System;
using System.Threading.Tasks;
using Liberation.Vpn.VPN;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

/// <summary>
/// The service's tunnel: the VPN managers registered per technology, one of them active.
/// </summary>
public interface IVpnConnectionManager
{
    VpnStatus VpnStatus { get; }

    event EventHandler<VpnStatusChangedEventArgs> StatusChanged;

    void RegisterVpnConnectionManager(string vpnTechnology, IVpnManager vpnManager);

    Task Disconnect();

    Task DeinitializeAdapters();
}
