/*
 * Runs a downloaded installer once the user starts an interactive update. The two shutdown-request
 * events store the installer path, which is the only state shared between calls. A later start
 * message locks that file, checks its signature against fixed certificate details, runs it with
 * "/SILENT" and waits for its exit code, then logs and reports the outcome to analytics. The path
 * event has to be handled before the start message, because launching always uses the last stored
 * path. The sandbox start message runs the same launch on a background task and also publishes an
 * install-button-clicked event.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.Common.Validation.FileSigning;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Infrastructure.Windows.Certificates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.Updates.Handlers.Notifications
{
    public class InteractiveUpdateLaunchHandler :
        IHandle<StartInteractiveUpdateMessage>,
        IEventHandler<AppShutdownRequestedForUpdate>,
        IHandle<StartInteractiveUpdateFromSandboxMessage>,
        IEventHandler<AppShutdownRequestedFromSandbox>
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly IFileSigningValidator _fileSigningValidator;
        private readonly IFileIO _fileIO;
        private readonly IProcessLauncher _processLauncher;
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Set by whichever path event arrived last; a later event overwrites the earlier path.
        /// </summary>
        private string _updateExePath = string.Empty;

        public InteractiveUpdateLaunchHandler(
            IFileSigningValidator fileSigningValidator,
            IFileIO fileIO,
            IProcessLauncher processLauncher,
            IBridaLiaAnalytics analytics,
            IEventFacade eventFacade)
        {
            _fileSigningValidator = fileSigningValidator;
            _fileIO = fileIO;
            _processLauncher = processLauncher;
            _analytics = analytics;
            _eventFacade = eventFacade;
        }

        public async Task HandleAsync(StartInteractiveUpdateMessage message, CancellationToken cancellationToken)
        {
            // Exceptions from the lock, the signature check or the launch are caught here, logged
            // with the path and reported with code -1; nothing is rethrown to the message bus.
            try
            {
                LaunchInstaller();
            }
            catch (System.Exception ex)
            {
                _logger.Error("Error starting process {Path}", ex, _updateExePath);
                _analytics.LogError("Error starting interactive update", -1);
            }
            await Task.CompletedTask;
        }

        [System.Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
        public Task HandleAsync(StartInteractiveUpdateFromSandboxMessage message, CancellationToken cancellationToken)
        {
            // The launch is started on the thread pool with CancellationToken.None and not
            // awaited, because LaunchAndWait blocks until the installer exits; the publish on the
            // next line uses the caller's token and does not wait for the installer.
            Task.Run(() => HandleAsync(new StartInteractiveUpdateMessage(), CancellationToken.None)).SafeIgnore();
            return _eventFacade.Publish(new UpdaterPopupInstallButtonClicked(UpdateNotificationSource.Widget), cancellationToken);
        }

        /// <summary>
        /// Both shutdown events store the path the same way, so either one can prepare a later
        /// launch.
        /// </summary>
        public Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
        {
            _updateExePath = message.UpdateExePath;
            return Task.CompletedTask;
        }

        public Task Handle(AppShutdownRequestedFromSandbox message, CancellationToken token)
        {
            _updateExePath = message.UpdateExePath;
            return Task.CompletedTask;
        }

        private void LaunchInstaller()
        {
            // We need to lock the file because PowerShell sleeps 5s after app shutdown - UnblockFile(FullName) is triggered as a new process. 
            // This may cause a conflict in the unblock file and signature validation
            using (_fileIO.GetFileLock(_updateExePath))
            {
                // The check and the launch both run while the lock is held. A failed check returns
                // without starting anything, and the using block still releases the lock.
                if (!ValidateSignature())
                {
                    return;
                }
                StartProcess();
            }
        }

        private bool ValidateSignature()
        {
            // IsValid is given one fixed CertificateInfo; any mismatch takes the false path, which
            // logs the path and reports code -1.
            if (_fileSigningValidator.IsValid(_updateExePath, new CertificateInfo("47b77b8d91fe90dec43731694f8d2e561dbeed08", "lorberel s.a.", "2.5.4.15")))
            {
                return true;
            }

            _logger.Error("Could not verify signature {Path}", _updateExePath);
            _analytics.LogError("Error verifying certificate of interactive update", -1);
            return false;
        }

        private void StartProcess()
        {
            // LaunchAndWait returns a nullable exit code: null means no process result was
            // obtained, and otherwise the value is the installer's exit code.
            var errorCode = _processLauncher.LaunchAndWait(_updateExePath, "/SILENT");
            if (errorCode == null)
            {
                _logger.Error("Error starting process {Path}", _updateExePath);
                _analytics.LogError("Error starting interactive update", -1);
            }
            else if (errorCode == 5)
            {
                // Exit code 5 is treated as the user cancelling, so it is logged as a warning and
                // reported as info, not as an error.
                _logger.Warn("User cancelled interactive update");
                _analytics.LogInfo("User cancelled interactive update", -1);
            }
            else
            {
                // Every other code is logged together with the path and passed to analytics as the
                // reported value.
                _logger.Error("Error starting interactive update for {Path}, error code: {ErrorCode}", _updateExePath, errorCode);
                _analytics.LogError("Interactive update returned an error", errorCode.Value);
            }
        }
    }
}
