/*
 * Registers with Autofac the OpenVPN pieces that the service needs on Windows. The adapter and
 * driver setup steps are transient, while the process, management-interface and driver objects
 * that run a connection are singletons. The management stream is decorated twice, so anyone
 * resolving IManagementStream gets the resilient wrapper, around the logging wrapper, around the
 * TCP client.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using Autofac;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;
using Liberation.Vpn.OpenVpn.Management;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.OS.Devices;
using Melranex.Utils.Drivers.DcoDriver;
using Melranex.Utils.Drivers.Extensions.Autofac;
using Melranex.Utils.Drivers.TapDriver;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Infrastructure.DcoAdapter;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Infrastructure.OpenVpnAdapters;

namespace LorbeRel.Service.Application.Modules
{
    [SuppressMessage("ReSharper", "UnusedType.Global", Justification = "Registered in ioc")]
    [SuppressMessage("ReSharper", "UnusedType.Local", Justification = "Used by autofac")]
    [SupportedOSPlatform("windows")]
    internal class OpenVpnConfigModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            // The adapters' before-startup steps (TapInitializer, DcoAdapterInstaller) and what they
            // use. These are transient, so each resolve gets a new adapter or installer instance with
            // no shared state.
            builder.Transients()
                .Add<VpnAdapterInformationProvider>(autoActivate: false)
                .Add<TapInitializer, IBeforeStartup>()
                .Add<TapAdapterInstaller, ITapAdapterInstaller>()
                .Add<TapDriverInstaller, ITapDriverInstaller>()
                .Add<DcoAdapterInstaller, IBeforeStartup>()
                .Add<TapDevices, ITapDevices>()
                .Add<TapDriverInterfaceManager, ITapDriverInterfaceManager>()
                .Add<DcoDriverInterfaceManager, IDcoDriverInterfaceManager>()
                .Add<DcoDriverPathProvider, LorbeRel.Infrastructure.OpenVpnAdapters.IDcoDriverPathProvider>()
                .Add<AdapterDuplicateAddressDetectionDisabler, IAdapterDuplicateAddressDetectionDisabler>()
                .Add<InterfaceManager, IInterfaceManager>();

            // With autoActivate: false, each singleton is created on first resolve instead of when
            // the container is built, and it then stays shared for the container's lifetime.
            builder.Singletons()
                .Add<OpenVpnConfigSecurityValidator, IOpenVpnConfigSecurityValidator>(autoActivate: false)
                .Add<OpenVpnInputArgsValidator, IOpenVpnInputArgsValidator>(autoActivate: false)
                .Add<OpenVpnProcessHarness, IOpenVpnProcessHarness>(autoActivate: false)
                .Add<TcpManagementClient, IManagementStream>(autoActivate: false)
                .Add<OpenVpnOptionsProvider, IOpenVpnOptionsProvider>(autoActivate: false)
                .Add<ManagementStreamErrorsParser, IManagementStreamErrorsParser>(autoActivate: false)
                .Add<ManagementInterfaceDriver, IManagementInterfaceDriver>(autoActivate: false)
                .Add<OpenVpnDriver, IOpenVpnDriver>(autoActivate: false);

            // Adds the driver installer registrations from the drivers library's Autofac
            // extension.
            builder.AddDriverInstaller();

            // Autofac applies decorators in registration order: this one wraps TcpManagementClient
            // directly, and ResilientTcpManagementClient then wraps this logging layer.
            builder.RegisterDecorator<LoggingTcpManagementClient, IManagementStream>();
            builder.RegisterDecorator<ResilientTcpManagementClient, IManagementStream>();
        }
    }
}
