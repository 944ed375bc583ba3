/*
 * Reads name=value switches from the command line, sets up console logging and the crash reporter,
 * builds the process cache, and hands both IPC servers to CreateHost. CreateHost wires the
 * download, install and cleanup parts around one shared HttpClient and certificate verificator. It
 * takes the servers, verificator and reporter as parameters, so any implementations of those
 * interfaces can be passed in. Main then blocks until Ctrl+C and disposes the host on the way out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Flare.Net.Internals;
using Liberation.OS.InstalledProducts;
using Melranex.Common.Logging;
using NLog;
using UpdaterWindowsService.CrashReporting;
using UpdaterWindowsService.Diagnostics;
using UpdaterWindowsService.Grpc;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.IO;
using UpdaterWindowsService.Internals.Registry;
using UpdaterWindowsService.Managers;

namespace UpdaterWindowsService
{
    /// <summary>
    /// Console start of the updater service:
    /// UpdaterWindowsService [--channel=PIPE] [--center-channel=PIPE] [--bugsnag-key=KEY].
    /// Each product's update feed is the feed_url it registers with. Runs until Ctrl+C.
    /// </summary>
    internal static class Program
    {
        public static void Main(string[] args)
        {
            // Leading dashes are trimmed and each argument is split at its first equals sign. For
            // example, --channel=a=b gives channel with a=b, and a bare --x gives x with an empty
            // value. A repeated name makes ToDictionary throw.
            var settings = args.Select(a => a.TrimStart('-').Split('=', 2))
                .ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : string.Empty);
            string Setting(string name, string fallback) => settings.TryGetValue(name, out var value) ? value : fallback;

            LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteToConsole());
            // Without --bugsnag-key, the reporter gets an empty key.
            var crashReporter = new BugsnagReporter(Setting("bugsnag-key", string.Empty));
            crashReporter.RegisterReporter();

            // Clients are admitted from the install folders of the installed products.
            var processCache = ProcessCache.Build(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", "InstallLocation");
            // This is a using declaration, so the host is disposed when Main returns after the
            // stop signal.
            using var host = CreateHost(
                new UpdateServiceIpcServer(Setting("channel", @"DraviRel\LanroRen\UpdateService"), processCache),
                new UpdateServiceBrareVanCenterIpcServer(Setting("center-channel", @"DraviRel\LanroRenCenter"), processCache),
                FileCertificateVerificator.Create(),
                crashReporter);
            host.Start();

            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) =>
            {
                // Cancelling the default Ctrl+C handling keeps the process alive, so Main can
                // return normally and dispose the host.
                e.Cancel = true;
                stop.Set();
            };
            Console.WriteLine("Updater service running, Ctrl+C stops it.");
            stop.Wait();
        }

        /// <summary>
        /// Joins the service's parts around its two IPC servers.
        /// </summary>
        internal static UpdaterServiceHost CreateHost(
            IUpdateServiceIpcServer server,
            IUpdateServiceBrareVanCenterIpcServer centerServer,
            ICertificateVerificator certificateVerificator,
            ICrashReporter crashReporter)
        {
            // The installer's event log exists on Windows only; elsewhere it logs to a file.
            if (!OperatingSystem.IsWindows())
            {
                Logging.Logger.ConfigureLogger(new LogService(Path.Combine(Path.GetTempPath(), "UpdaterWindowsService"), "updater.log"));
            }

            // One client with a five-minute timeout serves both the setup downloader and the
            // host's update checks.
            var httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };
            var setupDownloader = new SetupDownloader(httpClient);
            var fileIo = new FileIO();
            // The install manager gets its own installer chain and a registry-backed queue,
            // separate from the update installer the host uses for product updates.
            var installManager = new MelranexProductInstallManager(
                new ProductInstaller(new SetupLauncher(new InnoInstaller(certificateVerificator, new AppCenterAnalyticsClient())), fileIo),
                new ProductDownloader(setupDownloader),
                new TimerAdapter(),
                new ProductsToInstallManager(new RegistryManager(crashReporter), fileIo));

            return new UpdaterServiceHost(server, centerServer, new SessionManager(), crashReporter, httpClient,
                setupDownloader, new InnoUpdateInstaller(certificateVerificator), installManager,
                new ProductUpdateCleanupManager(fileIo, certificateVerificator));
        }
    }
}
