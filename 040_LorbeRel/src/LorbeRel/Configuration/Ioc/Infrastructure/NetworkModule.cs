/*
 * Registers the network-side services with Autofac. These cover Wi-Fi trust and observation, the
 * current network and its scanners, and network interface and adapter information. They also cover
 * the probes for recommended servers, TLS handshakes, DNS, ping and device time, along with their
 * executor, starter and analytics sender, and the HTTP file downloader. The module also pulls in
 * NetworkAppModule, whose registrations land in this same builder. Autofac builds each component
 * on first resolve, so the order here sets no construction order.
 */
using Autofac;
using LorbeRel.Application.Services.WiFi;
using LorbeRel.Infrastructure.NetworkProbing;
using LorbeRel.Infrastructure.NetworkProbing.Analytics;
using LorbeRel.Infrastructure.NetworkProbing.Probes;
using LorbeRel.Shared.Extensions.Autofac;
using Liberation.OS.Devices;
using Liberation.OS.Devices.Interfaces;
using LorbeRel.Application.Services.TrustedWifi;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class NetworkModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<TrustedWifiManager, ITrustedWifiManager>(null, true);

        // WiFiObserver is added with a single type argument, so no interface is named for it, but
        // it still passes the null and true arguments.
        builder.Singletons()
            .Add<WiFiObserver>(null, true);

        // The current network (after startup it relays the scanner's changes), the adapter scanner,
        // the internet/API reachability checks, the Wi-Fi scanner and the Wi-Fi capability access.
        builder.Singletons()
            .Add<LorbeRel.Application.Services.CurrentNetwork.CurrentNetwork, LorbeRel.Core.Interfaces.CurrentNetwork.ICurrentNetwork>(null, true)
            .Add<LorbeRel.Infrastructure.Network.NetworkScanner, LorbeRel.Core.Interfaces.Network.INetworkScanner>()
            .Add<LorbeRel.Infrastructure.Network.InternetConnectivityService, LorbeRel.Core.Interfaces.Network.IInternetConnectivityService>()
            .Add<LorbeRel.Infrastructure.WifiScanner.WiFiScanner, LorbeRel.Infrastructure.WifiScanner.IWiFiScanner>()
            .Add<LorbeRel.Infrastructure.AppCapabilities.WiFiCapabilityFacade, LorbeRel.Infrastructure.AppCapabilities.IWiFiCapabilityFacade>(null, true);

        // RegisterModule runs NetworkAppModule's Load against this same builder. If that module
        // also maps one of the interfaces registered here, Autofac's default for that interface is
        // whichever registration was made last.
        builder.RegisterModule<NetworkAppModule>();

        builder.Singletons()
            .Add<NetworkInterfaceRepository, INetworkInterfaceRepository>();
        builder.Singletons()
            .Add<NetworkInterfaceProvider, INetworkInterfaceProvider>();
        builder.Singletons()
            .Add<MainAdapterInformationProvider, IMainAdapterInformationProvider>();
        builder.Singletons()
            .Add<VpnAdapterInformationProvider, IVpnAdapterInformationProvider>();

        // The four probes, the probing service, its starter, the analytics sender and the executor
        // share one chain. NetworkProbingStarter, like WiFiObserver, has no interface listed and
        // passes null and true.
        builder.Singletons()
            .Add<RecommendedServersProbe, IRecommendedServersProbe>()
            .Add<CalroRioTlsHandshakeProbe, ICalroRioTlsHandshakeProbe>()
            .Add<DnsResolvingProbe, IDnsResolvingProbe>()
            .Add<PingingProbe, IPingingProbe>()
            .Add<NetworkProbingStarter>(null, true)
            .Add<NetworkProbing, INetworkProbing>()
            .Add<NetworkProbingAnalyticsSender, INetworkProbingAnalyticsSender>()
            .Add<ProbesExecutor, IProbingExecutor>();

        builder.Singletons()
            .Add<DeviceTimeSyncProbe, IDeviceTimeSyncProbe>();

        // The DNS probe's look-up on the provider's own DNS servers.
        builder.Singletons()
            .Add<BrareVan.LorbeRel.Infrastructure.Dns.TalbeZoResolver, BrareVan.LorbeRel.Infrastructure.Dns.ITalbeZoResolver>();

        // HTTP file downloads, which the feature config file provider fetches its files with (as the service registers it)
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.Downloads.FileDownloader, LorbeRel.Infrastructure.Downloads.IFileDownloader>();
    }
}
