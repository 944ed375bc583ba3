/*
 * Entry point that assembles the diagnostics archive. CreateArchive passes two lazy sequences to
 * AppDiagnostics, the text probes from CreateDiagnostics and the file collectors from
 * CreateDiagnosticFiles, then awaits CreateZip with the diagnostics folder. The constructor only
 * stores the folder paths and passes them on to the collectors. The main adapter provider is
 * created once and queried each time CreateDiagnostics is enumerated.
 */
using Liberation.Diagnostics.Core;
using Liberation.OS.Devices;
using System.Linq;
using System.Net.Http;

namespace Liberation.Diagnostics.Diagnostics
{
    public class LorbeRelDiagnostics
    {
        private readonly MainAdapterInformationProvider _mainAdapterInformationProvider;

        private readonly string _appLogsFolder;
        private readonly string _serviceLogsFolder;
        private readonly string _diagnosticsFolder;
        private readonly string _userTempFolder;
        private readonly string _systemTempFolder;
        private readonly string _lorbeRelLocalDataFolder;
        private readonly string _updaterLogsFolder;

        public LorbeRelDiagnostics(
            string appLogsFolder,
            string serviceLogsFolder,
            string diagnosticsFolder,
            string userTempFolder,
            string systemTempFolder,
            string lorbeRelLocalDataFolder,
            string updaterLogsFolder)
        {
            _appLogsFolder = appLogsFolder;
            _serviceLogsFolder = serviceLogsFolder;
            _diagnosticsFolder = diagnosticsFolder;
            _userTempFolder = userTempFolder;
            _systemTempFolder = systemTempFolder;
            _lorbeRelLocalDataFolder = lorbeRelLocalDataFolder;
            _updaterLogsFolder = updaterLogsFolder;
            _mainAdapterInformationProvider = new MainAdapterInformationProvider();
        }

        /// <summary>
        /// The returned string is whatever CreateZip produces for the diagnostics folder. The
        /// settings only affect which probes are created.
        /// </summary>
        public async System.Threading.Tasks.Task<string> CreateArchive(DiagnosticsSettings settings)
        {
            return await new AppDiagnostics(
                    CreateDiagnostics(settings),
                    CreateDiagnosticFiles())
                .CreateZip(
                    _diagnosticsFolder);
        }

        private System.Collections.Generic.IEnumerable<IDiagnostics> CreateDiagnostics(DiagnosticsSettings settings)
        {
            // Every command runs by full path from the system directory, built from this value.
            var searchPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            var mainNetworkInterface = _mainAdapterInformationProvider.GetMainNetworkInterface();
            // This is an iterator, so the adapter lookup runs only when the caller starts
            // enumerating. If no filtered interface exists, the name is null and the netsh
            // argument ends after 'show interface '.
            var interfaceName = mainNetworkInterface.FilteredInterfaces.FirstOrDefault()?.Name;

            yield return new PacketDivertDiagnostics();
            yield return new GpuDiagnostics();
            yield return new CpuDiagnostics();
            yield return new InstallatedAppVersion();
            yield return new SettingsDiagnostics(settings.SettingsBasePath);
            // Each AddCommand call adds an executable path, its arguments and the caption shown
            // for it, in the order written here.
            yield return new CommandLineDiagnostics()
                .AddCommand(searchPath + @"\sc.exe", @"query ""lorberel-service""", "Cheking status of lorberel-service")
                .AddCommand(searchPath + @"\ping.exe", @"8.8.8.8", "Checking if you have internet access by pinging 8.8.8.8")
                .AddCommand(searchPath + @"\ping.exe", @"8.8.8.8 -f -l 1472", "Checking if ping works with a specific packet size to 8.8.8.8")
                .AddCommand(searchPath + @"\ping.exe", @"vpn-service.example", "Checking if DNS resolution works correctly by pinging vpn-service.example")
                .AddCommand(searchPath + @"\ping.exe", @"api.vpn-service.example -n 1", "Checking if your device can reach our main servers")
                .AddCommand(searchPath + @"\ping.exe", @"199.7.91.13", "Pinging DNS root D server")
                .AddCommand(searchPath + @"\ping.exe", @"203.0.113.99", "Pinging CyberSec")
                .AddCommand(searchPath + @"\ping.exe", @"10.8.8.1", "Pinging default gateway for UDP")
                .AddCommand(searchPath + @"\ping.exe", @"10.7.7.1", "Pinging default gateway for TCP")
                .AddCommand(searchPath + @"\tracert.exe", @"-d -w 100 vpn-service.example", "Checking if your traffic goes through the VPN tunnel (may take a minute, please wait)")
                .AddCommand(searchPath + @"\ipconfig.exe", @"/all", "Gathering network interface configuration information ...")
                .AddCommand(searchPath + @"\netstat.exe", @"-rn", "Gathering routing table configuration information ...")
                .AddCommand(searchPath + @"\netsh.exe", @"interface ipv4 show interface " + interfaceName, "Gathering network interface parameters");
            yield return new OsDiagnostics();
            // A new HttpClient is created for this probe each time the sequence is enumerated, as
            // are all the other probe instances.
            yield return new VpnDiagnostics(new HttpClient(), "https://api.vpn-service.example/v1/helpers/ips/insights");
            yield return new InstalledAppFiles(settings.FoldersPaths, settings.EnumerateSubFolders);
            // The Net-class pnputil listing is always included. The full pnputil enumeration is
            // added only in the optional set below.
            yield return new PnputilDiagnostics(false);
            yield return new UpdateServiceDiagnostics();
            yield return new MeshnetDiagnostics();
            yield return new GrpcPipesDiagnostics();

            // IncludeInstalledApps adds three extra probes: antivirus, the WMI installed product
            // list and the full pnputil enumeration.
            if (settings.IncludeInstalledApps)
            {
                yield return new AntivirusDiagnostics();
                yield return new InstalledApps();
                yield return new PnputilDiagnostics(true);
            }
        }

        /// <summary>
        /// The file collectors receive the stored folders. Feature configs come from the
        /// FeatureConfigs subfolder of the local data folder, and analytics from the local data
        /// folder itself.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IDiagnosticsFiles> CreateDiagnosticFiles()
        {
            yield return new LogFiles(_appLogsFolder, _serviceLogsFolder, _userTempFolder, _systemTempFolder, _updaterLogsFolder);
            yield return new FeatureConfigFiles(System.IO.Path.Combine(_lorbeRelLocalDataFolder, "FeatureConfigs"));
            yield return new AnalyticsFiles(_lorbeRelLocalDataFolder);
        }
    }
}
