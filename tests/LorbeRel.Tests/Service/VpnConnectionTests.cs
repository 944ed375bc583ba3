using global::Liberation.Configuration;
using global::Liberation.Vpn.Telio;
using global::Liberation.Vpn.Telio.Handlers;
using global::Liberation.Vpn.Telio.Management;
using global::Liberation.Vpn.VPN;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Service;
using LorbeRel.Service.Vpn;
using LorbeRel.Service.Vpn.Configs;

namespace LorbeRel.Tests.Service;

public class VpnConnectionTests
{
    private sealed class RecordingBus : IMessagingBus
    {
        public List<Event> Events { get; } = new();

        public Task RaiseEvent<T>(T @event) where T : Event
        {
            Events.Add(@event);
            return Task.CompletedTask;
        }

        public Task RaiseEvent<T>(T @event, Guid sessionId, Guid connectionSessionID = default) where T : Event => RaiseEvent(@event);

        public Task RaiseEvent<T>(T @event, EventSessionIdSource eventSessionIdSource, Guid connectionSessionID = default) where T : Event => RaiseEvent(@event);
    }

    /// <summary>
    /// Job 5: the managers VpnManagerCreator makes are registered per technology; with a protocol's
    /// technology active, connect and disconnect reach that manager. The tunnels themselves need
    /// Windows (the openvpn executable and TAP adapter, the native lynx library), so here the OpenVPN
    /// manager refuses its missing executable and the lynx manager reports its library not found.
    /// </summary>
    [Fact]
    public async Task ConnectAndDisconnectReachTheManagerCreatedForTheProtocol()
    {
        var queue = new TelioMessageQueue();
        var analytics = new TelioAnalytics();
        var openVpnConfig = new OpenVpnConfig(new FileDownloader(null), new Cache(), null, new SandboxAssembliesCacheProvider());
        var creator = new VpnManagerCreator(new VpnConfigProvider(new IVpnConfig[] { openVpnConfig }),
            new TelioConnector(new TelioBase(queue, analytics, () => false, () => false), new HandleNetworkManagementErrors()),
            new HandleTelioErrors(), queue, analytics);
        var bus = new RecordingBus();
        var vpnConnectionManager = new VpnConnectionManager();
        await new VpnConnectionManagerInitializer(vpnConnectionManager, bus, new VpnManagerProvider(creator)).OnAfterInit();
        var states = new List<VpnState>();
        var errors = new List<VpnErrorType>();
        vpnConnectionManager.StatusChanged += (_, e) => states.Add(e.Status.State);
        vpnConnectionManager.ErrorOccured += (_, e) => errors.Add(e.Error.ErrorType);
        // A disconnect request while the tunnel is still connecting.
        vpnConnectionManager.StatusChanged += (_, e) =>
        {
            if (e.Status.State == VpnState.Connecting)
            {
                vpnConnectionManager.Disconnect();
            }
        };

        var configFile = Path.GetTempFileName();
        try
        {
            await File.WriteAllTextAsync(configFile, "client\nproto udp\nremote 192.0.2.10 1194\n");
            await vpnConnectionManager.UpdateActiveVpnConnectionManager(VpnProtocolProxy.Udp.GetDescription());
            var refused = await Assert.ThrowsAsync<ArgumentException>(() =>
                vpnConnectionManager.Connect(new VpnConnection(configFile, "user", "pass", VpnProtocolProxy.Udp.GetDescription())));

            Assert.Contains(AppConfig.OpenVpnExecutablePath, refused.Message);
            Assert.Equal(new[] { VpnState.Connecting, VpnState.Disconnecting, VpnState.Disconnected }, states);
        }
        finally
        {
            File.Delete(configFile);
        }

        states.Clear();
        await vpnConnectionManager.UpdateActiveVpnConnectionManager(VpnProtocolProxy.ValsaLiaUdp.GetDescription());
        await vpnConnectionManager.Connect(new VpnConnection("[Interface]\nPrivateKey = k\nAddress = 10.5.0.2/32", "", "", VpnProtocolProxy.ValsaLiaUdp.GetDescription()));

        Assert.Equal(VpnErrorType.NotFound, Assert.Single(errors));
        Assert.Equal(VpnState.Disconnected, vpnConnectionManager.VpnStatus.State);
        Assert.Single(bus.Events.OfType<global::LorbeRel.Core.Models.Notifications.Liberation.ValsaliaVersionNotification>());
    }
}
