/*
 * Connects the sandbox update communicator to the app update notifier and installs updates on
 * request. The constructor subscribes a handler to each communicator event it forwards, and every
 * notification is tagged with the Sandbox source. In a restricted build, or without a
 * communicator, nothing is subscribed and sandbox events reach no notifier. CheckForUpdates hands
 * the request straight to the communicator. Handle runs the installer silently, logs a missing or
 * non-zero exit code, and then publishes an UpdateLater message.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Services.Updates.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Shell;

namespace LorbeRel.Application.Services.Updates;

public class SandboxUpdater
    : ISandboxUpdater
    , IUiEventHandler<InstallUpdate>
{
    /// <summary>
    /// Passed with every notifier call, so the notifier can decide per source whether to show
    /// anything.
    /// </summary>
    private const UpdateNotificationSource NotificationSource = UpdateNotificationSource.Sandbox;

    private readonly ISandboxUpdaterCommunicator<SandboxUpdateEventArgs> _sandboxUpdaterCommunicator;
    private readonly IEventFacade _eventFacade;
    private readonly IAppUpdateNotifier _updateNotifier;
    private readonly ILogger<SandboxUpdater> _logger;
    private readonly IMelranexProcessLauncher _melranexProcessLauncher;

    public SandboxUpdater(ISandboxUpdaterCommunicator<SandboxUpdateEventArgs> sandboxUpdaterCommunicator,
        IEventFacade eventFacade,
        IAppUpdateNotifier updateNotifier,
        IMelranexProcessLauncher melranexProcessLauncher,
        ILogger<SandboxUpdater> logger)
    {
        _sandboxUpdaterCommunicator = sandboxUpdaterCommunicator;
        _eventFacade = eventFacade;
        _updateNotifier = updateNotifier;
        _melranexProcessLauncher = melranexProcessLauncher;
        _logger = logger;

        // Subscribing here ties these handlers to the communicator, so each SandboxUpdater
        // instance built on the same communicator adds its own set.
        AttachSandboxUpdateEvents();
    }

    private void AttachSandboxUpdateEvents()
    {
        if (_sandboxUpdaterCommunicator == null || AppBuild.IsRestrictedBuild)
        {
            return;
        }

        // The notifier's returned task is not awaited here, so this handler returns before the
        // notification finishes.
        _sandboxUpdaterCommunicator.UpdateDownloaded += (_, e) => _updateNotifier
            .UpdateDownloaded(NotificationSource, e.UpdateInfo.Title, e.UpdateInfo.Description,
                e.UpdateInfo.Path, e.UpdateInfo.Version.ToString());

        _sandboxUpdaterCommunicator.FoundNoUpdates += (_, _) => _updateNotifier
            .NoUpdatesFound(NotificationSource);

        // Blocks on the notifier so InstallUpdate is already set when the raiser reads the args
        // back. With UpdateWithFallbackNotifier it becomes true only if the UpdateFound message
        // was published.
        _sandboxUpdaterCommunicator.UpdateFound += (_, updateEventArgs) => updateEventArgs.InstallUpdate
            = _updateNotifier
                .UpdateFound(NotificationSource, updateEventArgs.UpdateInfo.Title,
                    updateEventArgs.UpdateInfo.Description, updateEventArgs.UpdateInfo.Path)
                .GetAwaiter().GetResult();

        _sandboxUpdaterCommunicator.InstalledUpdates += (_, _) => _updateNotifier
            .UpdateInstalled(NotificationSource);

        _sandboxUpdaterCommunicator.UpdateRebootRequested += (_, _) => _updateNotifier
            .RebootRequested(NotificationSource);

        _sandboxUpdaterCommunicator.AppShutdownRequested += (_, e) => _updateNotifier
            .AppShutdownRequested(NotificationSource, e.UpdateInfo.Path);

        _sandboxUpdaterCommunicator.UpdateInstallationCancelled += (_, _) => _updateNotifier
            .UpdateCanceled(NotificationSource);
    }

    public void CheckForUpdates(string? channelToCheck) => _sandboxUpdaterCommunicator.LookForUpdates(channelToCheck);

    public async Task Handle(InstallUpdate message, CancellationToken cancellationToken)
    {
        // The installer is started with "/SILENT" and this call waits for it to exit.
        var exitCode = _melranexProcessLauncher.LaunchWithValidationAndWait(message.UpdateFilePath, "/SILENT");

        // A null exit code and any non-zero code are both treated as failure and only logged.
        if (!(exitCode.HasValue && exitCode == 0))
        {
            _logger.LogInformation("Failed to start install process");
        }

        // Published whatever the installer's outcome was.
        await _eventFacade.PublishOnUIThreadAsync(new UpdateLater(UpdateNotificationSource.Sandbox));
    }
}
