/*
 * After startup, obtains the OpenVPN and Valsalia managers from IVpnManagerProvider. Each manager
 * is registered with the connection manager under its technology's description string. The
 * Valsalia step also publishes a notification carrying the engine version and implementation type
 * from the provider.
 */
using System.Threading.Tasks;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Notifications.Liberation;
using LorbeRel.Core.Vpn;
using LorbeRel.Shared;
using IAfterInit = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterInit;

namespace LorbeRel.Service.Vpn;

public class VpnConnectionManagerInitializer : IAfterInit
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IMessagingBus _messagingBus;
    private readonly IVpnManagerProvider _vpnManagerProvider;

    public VpnConnectionManagerInitializer(IVpnConnectionManager vpnConnectionManager, IMessagingBus messagingBus, IVpnManagerProvider vpnManagerProvider)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _messagingBus = messagingBus;
        _vpnManagerProvider = vpnManagerProvider;
    }

    public async Task OnAfterInit()
    {
        // OpenVPN is registered first. If that registration throws, the Valsalia engine is never
        // registered.
        await RegisterOpenVpn();
        await RegisterValsalia();
    }

    private async Task RegisterOpenVpn()
    {
        var vpnManager = await _vpnManagerProvider.GetOpenVpnManager();
        // The registration name is the enum's GetDescription result, not its ToString value.
        _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.OpenVpn.GetDescription(), vpnManager);
    }

    private async Task RegisterValsalia()
    {
        var (vpnManager, version, implementationType) = await _vpnManagerProvider.GetValsaliaManager();
        // The returned task goes to SafeIgnore and is not awaited, so the registration below does
        // not wait on the bus.
        _messagingBus.RaiseEvent(new ValsaliaVersionNotification(version, implementationType)).SafeIgnore();
        // Registered after the notification is raised. A failure in GetValsaliaManager means
        // neither the event nor the registration happens.
        _vpnConnectionManager.RegisterVpnConnectionManager(VpnTechnology.ValsaLia.GetDescription(), vpnManager);
    }

    public int Weight => 1;
}
