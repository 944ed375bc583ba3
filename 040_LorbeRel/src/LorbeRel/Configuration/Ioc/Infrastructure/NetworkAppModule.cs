using Autofac;
using LorbeRel.Infrastructure.Ethernet;
using LorbeRel.Infrastructure.Network;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Ethernet;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

/// <summary>
/// The app's own network services: the internet connectivity check the network probing uses, the
/// network interface and adapter readers, and the Ethernet scanner, each one shared instance.
/// </summary>
internal class NetworkAppModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<ProbingInternetConnectivityService, IProbingInternetConnectivityService>()
            .Add<LorbeRel.Infrastructure.Windows.Dns.DnsResolver, LorbeRel.Core.Interfaces.IDnsResolver>()
            .Add<NetworkInterfaceFacade, INetworkInterfaceFacade>()
            .Add<NetworkAdapterInformationGetter, INetworkAdapterInformationGetter>()
            .Add<EthernetScanner, IEthernetScanner>();
    }
}
