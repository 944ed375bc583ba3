/*
 * Builds the Autofac registrations for the diagnostics tool's back end: dump handling, reset,
 * network instrumentation, diagnostics collection and help-desk sending. Load calls one private
 * Register method per area, and each adds its types either through the Singletons() helper or
 * through RegisterType with SingleInstance or RegisterInstance. The static path helpers are called
 * while Load runs, and their results are passed as named constructor parameters, so the paths stay
 * fixed for the container's life. Application paths hang off the parent of the entry assembly's
 * folder, while service logs, settings and records sit under the machine-wide application data
 * folder.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using Autofac;
using Liberation.CredentialManager.Credential;
using Liberation.Diagnostics;
using Liberation.Diagnostics.Core;
using Liberation.Diagnostics.Diagnostics;
using Liberation.HelpDesk;
using Liberation.HelpDesk.Zendesk;
using Liberation.OS.Devices;
using Liberation.OS.Devices.Interfaces;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.Logic.Dumps;
using LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;
using LorbeRel.DiagnosticsTool.ViewModels;
using static LorbeRel.Shared.Extensions.Autofac.AutoFacExtension;
using ApplicationPaths = LorbeRel.Core.Common.ApplicationPaths;

namespace LorbeRel.DiagnosticsTool.Ioc
{
    public class DiagnosticsModule : Autofac.Module
    {
        /// <summary>
        /// A bare file name, not a path: it goes as-is to ServiceDumpStrategy and is joined with
        /// the install root in ServiceExeLocation.
        /// </summary>
        private static readonly string ServiceExeName = "lorberel-service.exe";
        private static readonly string AppExeName = "LorbeRel.exe";

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            RegisterDumpsStrategy(builder);
            RegisterReset(builder);
            RegisterNetworkInstrumentation(builder);
            RegisterDiagnostics(builder);
            RegisterNetworkFlush(builder);
            RegisterDnsCacheOff(builder);
        }

        private static void RegisterDnsCacheOff(ContainerBuilder builder)
        {
            builder.Singletons().Add<DnsToggleViewModel>();
        }

        private static void RegisterReset(ContainerBuilder builder)
        {
            // BridaLiaReset gets its process, service and path values as named parameters, so each
            // string name must match one of its constructor parameter names for Autofac to use it.
            builder.Singletons()
                .Add<AppStarter>()
                .Add<AppReset>()
                .Add<ThreatProtectionReset>()
                .Add<MeshnetReset>()
                .Add<CredentialManager, ICredentialManager>()
                .Add<WindowsRegistryFacade, IRegistryFacade>()
                .Add<WindowsRegistryManager, IRegistryManager>()
                .Add<ServiceStarter>()
                .Add<BridaLiaReset>(c => c
                    .WithParameter("openVpnExeName", "openvpn-lorberel")
                    .WithParameter("appExeLocation", AppExeLocation())
                    .WithParameter("appName", "LorbeRel")
                    .WithParameter("serviceName", "lorberel-service")
                    .WithParameter("serviceExeLocation", ServiceExeLocation())
                    .WithParameter("threatProtectionServiceName", "dravirel-threatprotection-service")
                    .WithParameter("packetDivertName", "NDivert"));

        }

        private static void RegisterDumpsStrategy(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<FileCompressor>()
                .Add<DumpRegistry>()
                .Add<DirectoryWatcher>()
                .Add<DumpManager>()
                .Add<DumpCompressionManager>();

            // The two dump strategies are registered directly so each can take its own named
            // parameters: the app strategy gets the full exe path, the service strategy only the
            // exe name, and both get the same Dumps folder.
            builder.RegisterType<AppDumpStrategy>()
                .WithParameter("dumpsFolder", DumpsFolder())
                .WithParameter("appExeLocation", AppExeLocation())
                .SingleInstance();
            builder.RegisterType<ServiceDumpStrategy>()
                .WithParameter("dumpsFolder", DumpsFolder())
                .WithParameter("serviceExeName", ServiceExeName)
                .SingleInstance();
        }

        private static void RegisterNetworkInstrumentation(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<NetworkInterfaceRepository, INetworkInterfaceRepository>()
                .Add<NetworkInterfaceProvider, INetworkInterfaceProvider>();
        }

        private static void RegisterDiagnostics(ContainerBuilder builder)
        {
            // Each WithParameter name must match a LorbeRelDiagnostics constructor parameter; an
            // unmatched name is simply not used, and building the object fails if a required
            // string cannot be filled any other way.
            builder.RegisterType<LorbeRelDiagnostics>()
                .WithParameter("appLogsFolder", ApplicationPaths.LocalAppDataLogs)
                .WithParameter("serviceLogsFolder", ServiceLogsFolder())
                .WithParameter("userTempFolder", TempFolder())
                .WithParameter("systemTempFolder", SystemTempFolder())
                .WithParameter("diagnosticsFolder", DiagnosticsFolder())
                .WithParameter("lorbeRelLocalDataFolder", ApplicationPaths.LocalAppData)
                .WithParameter("updaterLogsFolder", UpdaterLogsFolder())
                .SingleInstance();
            // LorbeRelDiagnostics takes further folders through the settings it archives with:
            // the service's settings and records folders are listed in the archive.
            builder.RegisterInstance(new DiagnosticsSettings
            {
                FoldersPaths = new[] { ServiceUserSettingsFolder(), RecordsFolder() }
            });
            // One HttpClient is created here, while the module loads, and handed to the single
            // ZendeskApi as its client parameter. Its BaseAddress comes from the HelpDeskBaseUrl
            // resource, so a malformed value makes the Uri constructor throw during Load.
            builder.RegisterType<ZendeskApi>()
                .WithParameter("client", new HttpClient
                {
                    BaseAddress = new Uri(Properties.Resources.HelpDeskBaseUrl)
                })
                .As<IHelpDesk>()
                .SingleInstance();
            // SendDiagnosticsStrategy receives the same Dumps folder path as the two dump
            // strategies.
            builder.Singletons()
                .Add<HelpDeskClient, IHelpDeskClient>()
                .Add<SendDiagnosticsStrategy>(c => c.WithParameter("dumpsFolder", DumpsFolder()));
        }
        private static void RegisterNetworkFlush(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<NetworkFlush>()
                .Add<MeshnetDiagnostics>();
        }
        private static string DiagnosticsFolder()
        {
            // The trailing separator is kept in the result: with an install root of C:\App, this
            // yields C:\App\Diagnostics\.
            return Path.Combine(GetCurrentExeDir(), "Diagnostics\\");
        }

        private static string DumpsFolder()
        {
            return Path.Combine(GetCurrentExeDir(), "Dumps\\");
        }

        private static string AppExeLocation()
        {
            return Path.Combine(GetCurrentExeDir(), AppExeName);
        }

        private static string ServiceExeLocation()
        {
            return Path.Combine(GetCurrentExeDir(), ServiceExeName);
        }

        private static string ServiceLogsFolder()
        {
            // This folder sits under the machine-wide application data folder, not the per-user
            // one. The settings, records and updater log folders below follow the same pattern.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"LorbeRel\logs");
        }

        private static string ServiceUserSettingsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"LorbeRel\settings");
        }

        private static string RecordsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"LorbeRel\records");
        }

        private static string TempFolder()
        {
            // This is the per-user temp folder, LocalApplicationData plus Temp.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
        }

        private static string SystemTempFolder()
        {
            // This is the Temp folder inside the Windows directory, the system-wide one.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Temp");
        }

        private static string UpdaterLogsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"PelmeVik\logs");
        }

        private static string GetCurrentExeDir()
        {
            // Goes two levels up from the entry assembly file. For C:\App\Tool\tool.exe, the inner
            // call gives C:\App\Tool and the outer one gives C:\App. That result is the root for
            // Diagnostics, Dumps and both exe paths.
            return Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }
    }
}
