/*
 * Drives the service's VPN connection path inside the test process. Each test builds the service
 * container and resolves VpnConnectionManager, which receives status and error events, and
 * VpnConnectionManagerGrpc, which takes connect and disconnect requests. The first test writes an
 * OpenVPN template file and starts the service. It then sends requests for two protocols and
 * checks that each fails the way its manager fails without its platform pieces. The second test
 * makes StatusSource the active manager and checks which states VpnEventsCallback passes on.
 */
using global::Liberation.Configuration;
using global::Liberation.Vpn.VPN;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Vpn;
using VpnErrorType = global::Liberation.Vpn.VPN.VpnErrorType;
using VpnState = global::Liberation.Vpn.VPN.VpnState;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Service;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Service.VpnService;
using LorbeRel.Tests.Ipc;

namespace LorbeRel.Tests.Service;

/// <summary>
/// xUnit runs classes that share this collection name one after another, not in parallel.
/// </summary>
[Collection(ServiceStartCollection.Name)]
public class VpnConnectionTests
{
    private const string Template = """
        <xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
          <xsl:output method="text"/>
          <xsl:template match="/config">client
        <xsl:for-each select="ips/ip">remote <xsl:value-of select="@address"/> 1194
        </xsl:for-each></xsl:template>
        </xsl:stylesheet>
        """;

    /// <summary>
    /// Job 5: connect and disconnect requests made to the started service's VPN IPC service reach
    /// the manager VpnManagerCreator made for the protocol's technology. The tunnels themselves need
    /// Windows (the openvpn executable and TAP adapter, the native ValsaLia library), so here the OpenVPN
    /// manager refuses its missing executable and the ValsaLia manager reports its library not found.
    /// </summary>
    [Fact]
    public Task ConnectAndDisconnectReachTheManagerCreatedForTheProtocol() => SettingsStorageTests.KeepingTheFiles(async () =>
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        // The OpenVPN template is taken from its file, the chain's layer below the download.
        var templateFile = OpenVpnConfigTests.Templates[0];
        // The template's folder may not exist in a fresh run, so it is created before the write.
        Directory.CreateDirectory(Path.GetDirectoryName(templateFile)!);
        await File.WriteAllTextAsync(templateFile, Template);
        // The service starts only after the template is on disk. The finally block stops it even
        // when an assertion throws.
        await service.Start();
        try
        {
            var vpnConnectionManager = container.ResolveWithoutLifeTimeScope<VpnConnectionManager>();
            var vpnService = container.ResolveWithoutLifeTimeScope<VpnConnectionManagerGrpc>();
            var states = new List<VpnState>();
            var errors = new List<VpnErrorType>();
            // Both handlers append in arrival order, so the lists record the event sequence the
            // assertions compare.
            vpnConnectionManager.StatusChanged += (_, e) => states.Add(e.Status.State);
            vpnConnectionManager.ErrorOccured += (_, e) => errors.Add(e.Error.ErrorType);
            // A disconnect request while the tunnel is still connecting.
            vpnConnectionManager.StatusChanged += (_, e) =>
            {
                // Disconnect is called from inside the Connecting notification and is not awaited,
                // so it lands while the connect is still in progress.
                if (e.Status.State == VpnState.Connecting)
                {
                    vpnService.Disconnect();
                }
            };

            // Udp goes to the OpenVPN manager, which throws ArgumentException; its message names
            // the configured executable path (checked below).
            var refused = await Assert.ThrowsAsync<ArgumentException>(() =>
                vpnService.Connect(new VpnConnectionProxy { ServerIp = "192.0.2.10", VpnProtocol = VpnProtocolProxy.Udp, UserName = "user", Password = "pass" }));

            Assert.Contains(AppConfig.OpenVpnExecutablePath, refused.Message);
            // The order is Connecting, then Disconnecting from the request sent in the handler
            // above, then Disconnected.
            Assert.Equal(new[] { VpnState.Connecting, VpnState.Disconnecting, VpnState.Disconnected }, states);

            // ValsaLiaUdp carries its key pair as credentials and needs no executable. It does not
            // throw, and its failure arrives as an ErrorOccured event.
            await vpnService.Connect(new VpnConnectionProxy
            {
                ServerIp = "192.0.2.10",
                VpnProtocol = VpnProtocolProxy.ValsaLiaUdp,
                DnsHosts = ["192.0.2.53"],
                VpnCredentials = [new VpnCredentials(VpnProtocol.ValsaLiaUdp, new Dictionary<string, string> { ["private_key"] = "k", ["public_key"] = "p" })]
            });

            // Exactly one error was recorded across both connects, so the OpenVPN refusal surfaced
            // only as the exception.
            Assert.Equal(VpnErrorType.NotFound, Assert.Single(errors));
            Assert.Equal(VpnState.Disconnected, vpnConnectionManager.VpnStatus.State);
        }
        finally
        {
            service.Stop();
        }
    }, OpenVpnConfigTests.Templates[0]);

    /// <summary>
    /// A Disconnecting status that arrives while a Connected one still reports its connecting times
    /// makes that Connected status stale: the client is told Disconnecting and not Connected after it.
    /// </summary>
    [Fact]
    public async Task AConnectedStatusOvertakenByDisconnectingIsNotPassedOn()
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var vpnConnectionManager = container.ResolveWithoutLifeTimeScope<VpnConnectionManager>();
        container.ResolveWithoutLifeTimeScope<VpnConnectionManagerGrpc>();
        var told = new List<VpnStateProxy>();
        // Status events may arrive on another thread, so every add and read of told happens under
        // its lock.
        container.ResolveWithoutLifeTimeScope<VpnEventsCallback>().StatusChanged += (_, e) => { lock (told) told.Add(e.State); };
        var tunnel = new StatusSource();
        vpnConnectionManager.RegisterVpnConnectionManager("source", tunnel);
        // From here on, the manager's status comes from StatusSource.
        await vpnConnectionManager.UpdateActiveVpnConnectionManager("source");
        var connection = new VpnConnection("config") { Tag = new VpnConnectionProxy { ServerIp = "192.0.2.10", VpnProtocol = VpnProtocolProxy.Udp } };

        // This status is raised from inside the Connected status's report, when the manager reads
        // ConnectionCancelDuration.
        tunnel.RaisedWhileConnectedIsReported = new VpnStatus(VpnState.Disconnecting, connection);
        tunnel.Raise(new VpnStatus(VpnState.Connected, connection));
        // The test first waits for any state to reach the client. The further two seconds give a
        // late Connected time to show up, which would fail the exact-list assertion.
        await IpcTestWait.For(() => { lock (told) return told.Count > 0; });
        await Task.Delay(TimeSpan.FromSeconds(2));

        lock (told)
        {
            // Only Disconnecting may reach the client; the Connected raised first must not follow
            // it.
            Assert.Equal([VpnStateProxy.Disconnecting], told);
        }
    }

    /// <summary>
    /// A tunnel whose status events the test raises; the Connected status's report reads its cancel
    /// duration, and that raises the status set to arrive meanwhile.
    /// </summary>
    private sealed class StatusSource : IVpnManager
    {
        /// <summary>
        /// When this is null, reading ConnectionCancelDuration raises nothing.
        /// </summary>
        public VpnStatus? RaisedWhileConnectedIsReported;
        public VpnStatus Status { get; set; } = new();
        public Bandwidth Bandwidth { get; set; } = new();
        public bool SupportReconnect => false;
        public DateTime ConnectionInitiationTime => default;
        /// <summary>
        /// The getter raises the pending status before returning 0. The setter discards what it is
        /// given.
        /// </summary>
        public long ConnectionCancelDuration
        {
            get
            {
                if (RaisedWhileConnectedIsReported is { } status)
                {
                    Raise(status);
                }

                return 0;
            }
            set { }
        }
        public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
        /// <summary>
        /// These accessors drop every subscription, so these events never fire.
        /// </summary>
        public event EventHandler<VpnErrorOccuredEventArgs> ErrorOccured { add { } remove { } }
        public event EventHandler<VpnBandwidthReceivedEventArgs> BandwidthReceived { add { } remove { } }
        public event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised { add { } remove { } }
        public event EventHandler<global::Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred { add { } remove { } }
        /// <summary>
        /// Status is assigned before the event fires, so a handler reading Status sees the status
        /// being reported.
        /// </summary>
        public void Raise(VpnStatus status) => StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(Status = status, "1", false, 0));
        public Task Initialize() => Task.CompletedTask;
        public Task Connect(VpnConnection connection, CancellationToken cancellationToken) => Task.CompletedTask;
        public Task Reconnect(VpnConnection connection, CancellationToken cancellationToken) => Task.CompletedTask;
        public Task Disconnect() => Task.CompletedTask;
        public Task Deinitialize() => Task.CompletedTask;
        public void AttachConnectionKeeper(ConnectionKeeper keeper) { }
    }
}
