/*
 * Start assigns the IPC handlers. A heartbeat or check is accepted only from a session the session
 * manager accepts, and a registration records a product by name and takes over the product
 * session. A check answers straight away and runs UpdateProduct on the thread pool. UpdateProduct
 * walks through the check, the found reply, the download, the cleanup, the ready reply and the
 * install, stopping whenever the product declines or sends no reply. The product table is
 * concurrent because registrations and background updates touch it from different threads.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Flare.Net;
using Flare.Net.Internals;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Enums;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Utils;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Managers;
using UpdaterWindowsService.Managers.Models;

namespace UpdaterWindowsService
{
    /// <summary>
    /// The running service: answers the products and the center over IPC, and runs a product's
    /// update check, download and install, telling the product at each step. Products queued for
    /// install in the registry are installed by the install manager.
    /// </summary>
    internal class UpdaterServiceHost : IDisposable
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly IUpdateServiceIpcServer _server;
        private readonly IUpdateServiceBrareVanCenterIpcServer _centerServer;
        private readonly ISessionManager _sessionManager;
        private readonly ICrashReporter _crashReporter;
        private readonly HttpClient _httpClient;
        private readonly ISetupDownloader _setupDownloader;
        private readonly IUpdateInstaller _updateInstaller;
        private readonly MelranexProductInstallManager _installManager;
        private readonly ProductUpdateCleanupManager _cleanupManager;
        /// <summary>
        /// Keyed by product name, so a repeat registration under the same name replaces the earlier
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, Product> _products = new ConcurrentDictionary<string, Product>();

        public UpdaterServiceHost(
            IUpdateServiceIpcServer server,
            IUpdateServiceBrareVanCenterIpcServer centerServer,
            ISessionManager sessionManager,
            ICrashReporter crashReporter,
            HttpClient httpClient,
            ISetupDownloader setupDownloader,
            IUpdateInstaller updateInstaller,
            MelranexProductInstallManager installManager,
            ProductUpdateCleanupManager cleanupManager)
        {
            _server = server;
            _centerServer = centerServer;
            _sessionManager = sessionManager;
            _crashReporter = crashReporter;
            _httpClient = httpClient;
            _setupDownloader = setupDownloader;
            _updateInstaller = updateInstaller;
            _installManager = installManager;
            _cleanupManager = cleanupManager;
        }

        public void Start()
        {
            _server.OnRegisterProduct = RegisterProduct;
            // The message body is ignored; only the session is checked.
            _server.OnProductHeartbeat = (session, _) => Verified(_sessionManager.VerifyProductSession(session));
            _server.OnCheckForProductUpdates = CheckForProductUpdates;
            _server.SessionExpired += (_, e) => _sessionManager.SessionExpired(e.Session);
            // Any session registering as the center replaces the stored one, and the call always
            // succeeds.
            _centerServer.OnRegister = (session, _) =>
            {
                _sessionManager.BrareVanCenterSession = session;
                return RpcResult.Success().AsTask();
            };
            _centerServer.OnHeartbeat = (session, _) => Verified(_sessionManager.VerifyBrareVanCenterSession(session));

            // The install queue lives in the Windows registry.
            if (OperatingSystem.IsWindows())
            {
                _installManager.Start();
            }
        }

        /// <summary>
        /// Turns a session check into either a success or an InvalidSessionInfo failure, returned
        /// as an already completed task.
        /// </summary>
        private static Task<RpcResult> Verified(bool valid) =>
            (valid ? RpcResult.Success() : RpcResult.Failure(ErrorCode.InvalidSessionInfo)).AsTask();

        /// <summary>
        /// The registering session becomes the product session the notifications go to.
        /// </summary>
        private Task<RpcResult> RegisterProduct(RpcSession session, ProductRegistrationMessage message)
        {
            _logger.Info("Registering {Name} {Version}", message.Name, message.Version);
            _products[message.Name] = new Product(message);
            // Whichever product registered last owns the product session, whatever name it used.
            _sessionManager.ProductSession = session;
            return RpcResult.Success().AsTask();
        }

        /// <summary>
        /// Answers at once; the product hears the outcome over its own pipe.
        /// </summary>
        private Task<RpcResult> CheckForProductUpdates(RpcSession session, CheckForProductUpdatesMessage message)
        {
            // An unknown product name gets the same InvalidSessionInfo failure as a bad session.
            if (!_sessionManager.VerifyProductSession(session) || !_products.TryGetValue(message.Name, out var product))
            {
                return RpcResult.Failure(ErrorCode.InvalidSessionInfo).AsTask();
            }

            // Fire and forget: UpdateProduct catches all of its own exceptions, so none reach an
            // unobserved task.
            _ = Task.Run(() => UpdateProduct(product, message));
            return RpcResult.Success().AsTask();
        }

        /// <summary>
        /// Each call builds its own notifier and update checker, so several products can update at
        /// once, sharing only the HttpClient, managers and session manager.
        /// </summary>
        private async Task UpdateProduct(Product product, CheckForProductUpdatesMessage message)
        {
            // A manual check makes the exchange interactive; any other check is silent.
            var notifier = new ProductNotifier(product, message.IsManual ? InteractionType.Interactive : InteractionType.Silent, _sessionManager, _crashReporter);
            try
            {
                var updater = new FlareUpdater(product.FeedUrl, product.Name, _httpClient);
                // An unparsable version makes Version.Parse throw, which lands in the catch below.
                // An empty channel becomes default.
                var updateInfo = await updater.CheckForUpdate(
                    Version.Parse(message.Version),
                    string.IsNullOrEmpty(message.Channel) ? "default" : message.Channel);
                if (!updateInfo.UpdateAvailable)
                {
                    await notifier.NoUpdatesFound();
                    return;
                }

                var found = await notifier.UpdatesFound(updateInfo);
                // No reply and an explicit Cancel are treated the same way.
                if (found is null || found.DownloadAction == DownloadAction.Cancel)
                {
                    return;
                }

                // Stored in the folder the product gave, or in LocalApplicationData\Name, where
                // the cleanup looks for old setups.
                var folder = string.IsNullOrEmpty(product.DownloadSavePath)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product.Name)
                    : product.DownloadSavePath;
                // The setup file takes the last segment of the URL's path, so a path ending in
                // /files/setup.exe saves as setup.exe in the folder. A relative FilePath makes the
                // Uri constructor throw.
                var url = new Uri(updateInfo.FilePath);
                var setupPath = Path.Combine(folder, Path.GetFileName(url.LocalPath));
                await _setupDownloader.DownloadAsync(url, setupPath);
                // From here on the update info points at the local file, so the ready and install
                // notifications carry that path.
                updateInfo.FilePath = setupPath;
                // The new setup is the newest one there, so the cleanup keeps it.
                _cleanupManager.Cleanup(_products.Values);

                var ready = await notifier.UpdatesReady(updateInfo);
                if (ready is null || ready.InstallAction == InstallAction.Cancel)
                {
                    return;
                }

                // Runs synchronously on this background task until the installer returns its exit
                // code.
                var exitCode = _updateInstaller.InstallUpdate(setupPath, product.Name);
                // Exit code 0 reports installed, 200 reports shutdown required, 3010 reports
                // reboot required, and anything else reports a failure with that code. For
                // example, exit code 1 reaches UpdatesFailedToInstall with 1.
                await (exitCode switch
                {
                    0 => notifier.UpdatesInstalled(updateInfo, exitCode),
                    200 => notifier.AppShutdownRequired(updateInfo),
                    3010 => notifier.SystemRebootRequired(updateInfo, exitCode),
                    _ => notifier.UpdatesFailedToInstall(updateInfo, exitCode)
                });
            }
            catch (Exception e)
            {
                // Any failure, including one in a notifier call, is logged and reported with the
                // product name, and the product gets no further message for this check.
                _logger.Error("Updating {productName} failed", e, product.Name);
                _crashReporter.ReportException(e, product.Name);
            }
        }

        public void Dispose()
        {
            // The install manager stops first, then both IPC servers.
            _installManager.Dispose();
            _server.Dispose();
            _centerServer.Dispose();
        }
    }
}
