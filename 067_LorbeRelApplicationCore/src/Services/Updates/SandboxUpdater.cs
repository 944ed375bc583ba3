/*
 * Links update events to the user-facing notifier and installs downloaded updates. The constructor
 * subscribes to the event facade. Unless the communicator is null or the build is restricted, it
 * also forwards each communicator event to IAppUpdateNotifier as a Legacy notification.
 * CheckForUpdates passes a channel to the communicator. HandleAsync checks the signature of an
 * InstallUpdateMessage's file, runs that installer, then publishes UpdateLaterMessage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.Common.Classes;
using Melranex.Common.Validation.FileSigning;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class SandboxUpdater : ISandboxUpdater, IHandle<InstallUpdateMessage>
    {
        private const UpdateNotificationSource NotificationSource = UpdateNotificationSource.Legacy;
        private readonly ISandboxUpdaterCommunicator<UpdateEventArgs> _sandboxUpdaterCommunicator;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IEventFacade _eventFacade;
        private readonly IAppUpdateNotifier _updateNotifier;

        public SandboxUpdater(
            ISandboxUpdaterCommunicator<UpdateEventArgs> sandboxUpdaterCommunicator,
            IEventFacade eventFacade,
            IAppUpdateNotifier updateNotifier)
        {
            _sandboxUpdaterCommunicator = sandboxUpdaterCommunicator;
            _eventFacade = eventFacade;
            _updateNotifier = updateNotifier;

            // Because this subscription happens before the early return, InstallUpdateMessage is
            // still handled when the communicator events are not wired.
            eventFacade.Subscribe(this);

            if (_sandboxUpdaterCommunicator == null || AppBuild.IsRestrictedBuild)
            {
                return;
            }

            _sandboxUpdaterCommunicator.UpdateDownloaded += (s, e) =>
                _updateNotifier.UpdateDownloaded(
                    NotificationSource,
                    e.UpdateInfo.Title,
                    e.UpdateInfo.Description,
                    e.UpdateInfo.Path,
                    e.UpdateInfo.Version.ToString());
            _sandboxUpdaterCommunicator.FoundNoUpdates += (s, e) => _updateNotifier.NoUpdatesFound(NotificationSource);
            // Blocks until the notifier returns the user's choice, then stores it in InstallUpdate
            // on the shared event args. The code that raised UpdateFound can read the decision as
            // soon as Invoke returns.
            _sandboxUpdaterCommunicator.UpdateFound += (sender, updateEventArgs) => updateEventArgs.InstallUpdate =
                _updateNotifier.UpdateFound(
                    NotificationSource,
                    updateEventArgs.UpdateInfo.Title,
                    updateEventArgs.UpdateInfo.Description,
                    updateEventArgs.UpdateInfo.Path).GetAwaiter().GetResult();
            _sandboxUpdaterCommunicator.InstalledUpdates += (s, e) => _updateNotifier.UpdateInstalled(NotificationSource);
            _sandboxUpdaterCommunicator.UpdateRebootRequested += (sender, args) => _updateNotifier.RebootRequested(NotificationSource);
            _sandboxUpdaterCommunicator.AppShutdownRequested += (s, e) => _updateNotifier.AppShutdownRequested(NotificationSource, e.UpdateInfo.Path);
            _sandboxUpdaterCommunicator.UpdateInstallationCancelled += (sender, args) => _updateNotifier.UpdateCanceled(NotificationSource);
        }

        public void CheckForUpdates(string channelToCheck)
        {
            _sandboxUpdaterCommunicator.LookForUpdates(channelToCheck);
        }

        public async Task HandleAsync(InstallUpdateMessage message, CancellationToken cancellationToken)
        {
            // Holding the file open with read-only sharing stops other processes from opening it
            // for writing or deleting it until the method ends. The file validated below is
            // therefore the file that gets launched.
            using var reader = File.Open(message.UpdateFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

            // Checks the signing certificate against the values in Consts. On failure, no
            // installer starts and no message is published.
            if (!FileSigningValidator.IsValid(message.UpdateFilePath,
                new CertificateInfo(Consts.Thumbprint, Consts.CertificateName, Consts.IssuerOid)))
            {
                _log.Info($"file {message.UpdateFilePath} has invalid signature or certificate issuer");
                return;
            }

            var process = Process.Start(message.UpdateFilePath, "/SILENT");
            if (process == null)
            {
                _log.Info("failed to start install process");
            }

            // If the process did not start, the wait is skipped but UpdateLaterMessage is still
            // published.
            process?.WaitForExit();

            await _eventFacade.PublishOnUIThreadAsync(new UpdateLaterMessage(NotificationSource));
        }
    }
}
