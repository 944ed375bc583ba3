/*
 * Sends update-lifecycle notifications to a single product over IPC. Each public method logs the
 * event and builds a fresh client through GetProductClient. It then sends a message that
 * MessageFactory builds from the UpdateInfo and the session manager. A null or unsuccessful reply
 * makes it reset the session held by the shared session manager. Anything thrown inside the try
 * blocks is logged, passed to the crash reporter and swallowed. UpdatesFound and UpdatesReady also
 * return the product's reply message, or null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Flare.Net;
using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.CrashReporting;
using UpdaterWindowsService.Interfaces.Data;
using UpdaterWindowsService.Internals;
using UpdaterWindowsService.Internals.Message;
using UpdaterWindowsService.Managers.Models;

namespace UpdaterWindowsService.Managers
{
    using Melranex.Communication.UpdateService.Interfaces;
    using Melranex.Logging.Abstractions;
    using Melranex.Logging;

    /// <summary>
    /// Each instance is bound to one product and one interaction type. The session manager is
    /// shared, so a reset triggered by one notification can affect the sessions read by the next
    /// client created here.
    /// </summary>
    internal class ProductNotifier : IProductNotifier
    {

        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly IProduct _product;
        private readonly InteractionType _type;

        private readonly ISessionManager _sessionManager;

        private readonly ICrashReporter _crashReporter;

        public ProductNotifier(
            IProduct product,
            InteractionType type,
            ISessionManager sessionManager,
            ICrashReporter crashReporter)
        {
            _product = product;
            _type = type;
            _sessionManager = sessionManager;
            _crashReporter = crashReporter;
        }

        public async Task NoUpdatesFound()
        {
            _logger.Debug("Firing NoUpdatesFound to {Name}...", _product.Name);
            try
            {
                // A new client is created on every call, so it reads the session manager's product
                // and BrareVanCenter sessions as they are at that moment.
                var client = GetProductClient();
                // The token is cancelled once Constants.IpcTimeout elapses; the using declaration
                // disposes the source when the method exits.
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                var result = await client.NoUpdatesFound(cts.Token).ConfigureAwait(false);
                // A missing reply and a reply with IsSuccess false are treated the same way. The
                // session is reset, nothing is logged, and the method completes normally.
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing NoUpdatesFound to {productName}!", ex, _product.Name);
                // The exception is not rethrown, so the returned task completes whether or not the
                // product was reached.
                _crashReporter.ReportException(ex, _product.Name);
            }
        }


        public async Task AppShutdownRequired(UpdateInfo updateInfo)
        {
            _logger.Debug("Firing AppShutdownRequired to {Name}...", _product.Name);
            try
            {
                var client = GetProductClient();
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                // The exit code is fixed at 200 and success at false. This tells the
                // product that only the app has to shut down, not the whole system.
                var result = await client.AppShutdownRequired(
                        MessageFactory.GetUpdateInstalledMessage(updateInfo, success: false, 200, _sessionManager),
                        cts.Token)
                    .ConfigureAwait(false);
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing AppShutdownRequired to {productName}!", ex, _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
            }
        }

        public async Task SystemRebootRequired(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing SystemRebootRequired to {Name}...", _product.Name);
            try
            {
                var client = GetProductClient();
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                // The caller's exit code is forwarded unchanged, using a different message builder
                // from the installed notifications, and no success flag is passed.
                var result = await client.SystemRebootRequired(
                        MessageFactory.GetUpdateCannotContinueUntilReboot(
                            updateInfo, 
                            exitCode, 
                            _sessionManager),
                        cts.Token)
                    .ConfigureAwait(false);
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing SystemRebootRequired to {productName}!", ex, _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
            }
        }

        public async Task UpdatesInstalled(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing UpdatesInstalled to {Name}...", _product.Name);
            try
            {
                var client = GetProductClient();
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                // The success flag is derived from the exit code: exit code 0, the only code this
                // is called with, gives true.
                var result = await client.UpdatesInstalled(
                        MessageFactory.GetUpdateInstalledMessage(updateInfo, exitCode == 0, exitCode, _sessionManager),
                        cts.Token)
                    .ConfigureAwait(false);
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing UpdatesInstalled to {productName}!", ex, _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
            }
        }

        public async Task UpdatesFailedToInstall(UpdateInfo updateInfo, int exitCode)
        {
            _logger.Debug("Firing {EventName} to {Name}", nameof(UpdatesFailedToInstall), _product.Name);

            try
            {
                var client = GetProductClient();
                using var cts = new CancellationTokenSource(Constants.IpcTimeout);
                // This is the same message as UpdatesInstalled, so a nonzero exit code gives a
                // success flag of false here. Unlike the calls above, this call passes a timeout
                // token but does not use ConfigureAwait(false).
                var result = await client.UpdatesFailedToInstall(MessageFactory.GetUpdateInstalledMessage(updateInfo, exitCode == 0, exitCode, _sessionManager), cts.Token);
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing {updatesFailedToInstall} to {productName}", ex, nameof(UpdatesFailedToInstall), _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
            }

        }

        public async Task<UpdateFoundMessage?> UpdatesFound(UpdateInfo ui)
        {
            _logger.Debug("Firing UpdatesFound to {Name}...", _product.Name);

            try
            {
                // No cancellation token is passed here, so this call is not bounded by
                // Constants.IpcTimeout the way the notifications above are.
                var result = await GetProductClient().UpdatesFound(MessageFactory.GetUpdateFoundMessage(ui, _sessionManager));
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }

                // The reply's message is returned even when IsSuccess is false, after the reset.
                // Null results from either a missing reply or a missing message.
                return result?.Message;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing UpdatesFound to {productName}!", ex, _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
                // Null here is the same value returned for a missing reply, so callers cannot tell
                // a caught exception from an empty answer.
                return null;
            }
        }
        public async Task<UpdateDownloadedMessage?> UpdatesReady(UpdateInfo ui)
        {
            _logger.Debug("Firing UpdatesDownloaded to {Name}...", _product.Name);
            try
            {
                // This calls the client's UpdatesDownloaded with a message from
                // GetUpdateReadyMessage, without a timeout token, as in UpdatesFound.
                var result = await GetProductClient().UpdatesDownloaded(MessageFactory.GetUpdateReadyMessage(ui, _sessionManager));
                if (result is null || !result.IsSuccess)
                {
                    _sessionManager.ResetSession();
                }

                return result?.Message;
            }
            catch (Exception ex)
            {
                _logger.Error("Failed firing UpdatesReady to {productName}!", ex, _product.Name);
                _crashReporter.ReportException(ex, _product.Name);
                // As in UpdatesFound, null covers both a caught exception and a reply without a
                // message.
                return null;
            }
        }
        
        /// <summary>
        /// The method is virtual, so a subclass can return another client. It is only called inside
        /// try blocks, so an error while creating the client is logged and reported like a send
        /// failure.
        /// </summary>
        protected virtual IProductIpcClient GetProductClient() =>  
            Internals.Ipc.ProductIpcClientFactory.Create(_product.Name, _sessionManager.ProductSession, _sessionManager.BrareVanCenterSession, _type);
    }
}
