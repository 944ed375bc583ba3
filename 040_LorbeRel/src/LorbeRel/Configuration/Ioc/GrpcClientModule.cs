/*
 * Registers the app's threat-protection and VPN service clients with Autofac, along with the fixed
 * call settings those clients are given. Each threat-protection area is registered as a pair: an
 * Ipc client type and a client type for the matching core interface. The VPN service interfaces go
 * through RegisterNamedClient with the one pipe name IpcServerNames.ServiceGrpc, so all of them
 * target the same server. Both settings objects are built from literals in this file rather than
 * read from configuration.
 */
using Autofac;
using Microsoft.Extensions.Options;
using LorbeRel.Infrastructure.ThreatProtection.Clients;
using LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Shared.Extensions.Autofac;
using System;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.FeatureConfig;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.Vpn;
using LorbeRel.Shared.Net48.Ipc;
using Liberation.ServiceModel.Client;
using IServiceChannelClient = LorbeRel.Core.Interfaces.ThreatProtection.IServiceChannelClient;
using IServiceChannelIpcClient = LorbeRel.Core.Interfaces.ThreatProtection.IServiceChannelIpcClient;

namespace LorbeRel.Configuration.Ioc;

/// <summary>
/// Autofac module, so none of these registrations happen until the module is applied to a
/// ContainerBuilder and Load runs.
/// </summary>
public class GrpcClientModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Every type in this chain is added under Singletons(). The core-interface services are
        // written with their full LorbeRel.Core.Interfaces.ThreatProtection names because that
        // namespace is not imported; only the two service channel interfaces have aliases at the
        // top.
        builder
            .Singletons()
            .Add<FileProtectionIpcClient, IFileProtectionIpcClient>()
            .Add<FileProtectionClient, LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection.IFileProtectionClient>()

            .Add<ThreatProtectionSettingsIpcClient, IThreatProtectionSettingsIpcClient>()
            .Add<ThreatProtectionSettingsClient, LorbeRel.Core.Interfaces.ThreatProtection.IThreatProtectionSettingsClient>()

            .Add<WinServiceManagerIpcClient, IWinServiceManagerIpcClient>()
            .Add<WinServiceManagerClient, LorbeRel.Core.Interfaces.ThreatProtection.IWinServiceManagerClient>()

            .Add<WebProtectionIpcClient, IWebProtectionIpcClient>()
            .Add<WebProtectionClient, LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionClient>()

            .Add<VulnerabilityDetectionIpcClient, IVulnerabilityDetectionIpcClient>()
            .Add<VulnerabilityDetectionClient, LorbeRel.Core.Interfaces.ThreatProtection.IVulnerabilityDetectionClient>()

            .Add<UtilitiesIpcClient, IUtilitiesIpcClient>()
            .Add<UtilitiesClient, LorbeRel.Core.Interfaces.ThreatProtection.IUtilitiesClient>()

            .Add<ServiceChannelIpcClient, IServiceChannelIpcClient>()
            .Add<ServiceChannelClient, IServiceChannelClient>()

            // the channel factory of the older service endpoints and the gRPC switch
            .Add<InprocChannelFactory>()
            .Add<GrpcFeatureFlag, IGrpcFeatureFlag>();

        // the VPN service's gRPC clients, on the service's named pipe
        builder.RegisterNamedClient<IVpnConnectionManagerGrpc>(IpcServerNames.ServiceGrpc);
        // All eight RegisterNamedClient calls pass IpcServerNames.ServiceGrpc, so changing that
        // constant moves every one of these clients together.
        builder.RegisterNamedClient<ISettingsGrpc>(IpcServerNames.ServiceGrpc);
        builder.RegisterNamedClient<IClientCommunicationProtocol>(IpcServerNames.ServiceGrpc);
        // These service interfaces live in namespaces that are not imported, so they are written
        // with full names.
        builder.RegisterNamedClient<LorbeRel.ServiceProxy.ServiceChannelStatus.IServiceChannelStatusGrpc>(IpcServerNames.ServiceGrpc);
        builder.RegisterNamedClient<LorbeRel.ServiceProxy.SplitTunneling.ISplitTunnelingGrpc>(IpcServerNames.ServiceGrpc);
        builder.RegisterNamedClient<LorbeRel.ServiceProxy.NetworkAdapter.INetworkAdapterTypeInformationGrpc>(IpcServerNames.ServiceGrpc);
        // the service's version, which the app/service version check reads
        builder.RegisterNamedClient<LorbeRel.ServiceProxy.ServiceInfo.IServiceVersionInformationGrpc>(IpcServerNames.ServiceGrpc);
        // the service's Meshnet debug stats, which the Meshnet screen's debug popup shows
        builder.RegisterNamedClient<LorbeRel.Core.Interfaces.Meshnet.IMeshnetGetDebugStatsGrpc>(IpcServerNames.ServiceGrpc);

        // Options.Create wraps the literal in an IOptions<ThreatProtectionServerIpcCallsSettings>.
        // With SingleInstance the lambda runs at most once per container, so every consumer gets
        // the same object. The Timeout of 12000 ms is 12 seconds, and RetrySleep is 50 ms.
        builder.Register(c => Options.Create(new ThreatProtectionServerIpcCallsSettings
        {
            RetryCount = 5,
            BaseRetryTimeoutSeconds = 2,
            RetrySleep = TimeSpan.FromMilliseconds(50),
            Timeout = TimeSpan.FromMilliseconds(12000),
            VulnerabilityRetrievalRetryCount = 3,
            VulnerabilityRetrievalIntervalSeconds = 20
        })).SingleInstance();

        // A separate options object for the WFP proxy calls, also built at most once per
        // container. It sets only RetryCount 3 and BaseRetryTimeoutSeconds 2 and leaves any other
        // properties at their defaults.
        builder.Register(c => Options.Create(new ThreatProtectionWFPProxyGrpcCallSettings
        {
            RetryCount = 3,
            BaseRetryTimeoutSeconds = 2
        })).SingleInstance();
    }
}
