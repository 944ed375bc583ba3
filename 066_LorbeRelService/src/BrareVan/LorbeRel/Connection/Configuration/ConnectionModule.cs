using System;
using AutoMapper;
using Autofac;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Service.Application;
using LorbeRel.Service.Contracts.Configuration;
using LorbeRel.Service.Vpn;
using LorbeRel.Service.Vpn.Configs;
using LorbeRel.Service.VpnService;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Service.OpenVpn.ConfigTemplate;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Update;
using IAfterInit = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterInit;
using IBeforeShutdown = LorbeRel.Core.Interfaces.Startup.IBeforeShutdown;

namespace BrareVan.LorbeRel.Connection.Configuration;

/// <summary>
/// Registers the service's tunnel: the connection manager that holds a VPN manager per technology
/// (also as itself, for the VPN IPC service), and how those managers and their configs are made.
/// </summary>
internal class ConnectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // One template cache for the connects (OpenVpnConfig) and the weekly refresh, so a refresh
        // invalidates the template the next connect reads.
        var templateCache = new Cache();
        builder.Singletons()
            .Add<VpnConnectionManager>(asImplementedInterfaces: true, asSelf: true)
            .Add<VpnManagerCreator, IVpnManagerCreator>()
            .Add<VpnManagerProvider, IVpnManagerProvider>()
            .Add<VpnConfigProvider, IVpnConfigProvider>()
            .Add<OpenVpnConfig, IVpnConfig>(r => r.WithParameter(TypedParameter.From(templateCache)))
            .Add<ValsaLiaConfig, IVpnConfig>()
            .Add<ValsaLiaConfigProvider>()
            .Add<VpnCredentialsProvider>()
            .Add<VpnConnectionManagerInitializer, IAfterInit>()
            .Add<VpnConnectionManagerDeinitializer, IBeforeShutdown>()
            .Add<VpnServiceCallbackClients, IVpnServiceCallbackGrpc>()
            .Add<VpnEventsCallback, IGrpcVpnServiceNotifier>(asSelf: true)
            .AddContext(_ => new ProxyContractsMapper(new MapperConfiguration(configuration =>
            {
                configuration.AddProfile<VpnErrorProfile>();
                configuration.AddProfile<VpnProtocolProfile>();
                configuration.AddProfile<VpnStateProfile>();
            }).CreateMapper()));

        // The config of a protocol is looked up by its technology's description when a connection
        // is made, so the configs (and what they need) are built on first use, not at start.
        builder.Register<Func<VpnProtocolProxy, IVpnConfig>>(c =>
            {
                IComponentContext context = c.Resolve<IComponentContext>();
                return protocol => context.Resolve<IVpnConfigProvider>().Get(protocol.GetDescription());
            })
            .SingleInstance();

        // The weekly refresh of the downloaded OpenVPN templates (the plain and the XOR one, as
        // OpenVpnConfig keys and files them), each downloaded, kept in its file and invalidated in
        // the cache OpenVpnConfig reads.
        builder.Register(c => new OpenVpnConfigTemplatesUpdateTimer(
                c.Resolve<IPeriodicTaskFactory>(),
                [Template(c, templateCache, VpnProtocol.Udp), Template(c, templateCache, VpnProtocol.XorUdp)]))
            .As<IAfterInit>()
            .SingleInstance();

        builder.GrpcServices()
            .Add<VpnConnectionManagerGrpc>();
    }

    private static FileBackedCachedOpenVpnConfigTemplate Template(IComponentContext c, Cache cache, VpnProtocol protocol) =>
        new(cache,
            new FileBackedOpenVpnConfigTemplate(protocol, new RemoteOpenVpnConfigTemplate(c.Resolve<FileDownloader>(), protocol)),
            new TemplateCacheKeyByVpnProtocol(protocol));
}
