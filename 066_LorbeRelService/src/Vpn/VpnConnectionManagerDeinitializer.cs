/*
 * Runs before shutdown to disconnect through the VPN connection manager and then deinitialize its
 * adapters.
 */
using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Service.Vpn;

public class VpnConnectionManagerDeinitializer : IBeforeShutdown
{
    private readonly IVpnConnectionManager _vpnConnectionManager;

    public VpnConnectionManagerDeinitializer(IVpnConnectionManager vpnConnectionManager)
    {
        _vpnConnectionManager = vpnConnectionManager;
    }

    public async Task OnBeforeShutdown()
    {
        // Disconnect is awaited first. If it throws, adapter deinitialization does not run.
        await _vpnConnectionManager.Disconnect();
        await _vpnConnectionManager.DeinitializeAdapters();
    }

    public int Weight => 1;
}
