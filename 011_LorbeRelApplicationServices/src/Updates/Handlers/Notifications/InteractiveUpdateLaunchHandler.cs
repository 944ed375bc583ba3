/*
 * Runs a downloaded installer interactively and reports its outcome as UpdateInstallFailed events.
 * When the app shuts down for an update, the AppShutdownRequestedForUpdate handler stores the
 * installer path and passes it, with silent arguments, to the registry facade's run-once
 * registration. When InteractiveUpdateRequested arrives, the stored path is locked, its signature
 * is checked against the configured current certificate, and the installer is launched and
 * awaited. Any exit code other than the cancel code is published as a failure carrying that code.
 * Exceptions on this path are logged, sent to developer analytics and published as failure code
 * -1.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Updates;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Contracts.Models.Config;
using LorbeRel.Core.Interfaces.Certificates;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications;

public class InteractiveUpdateLaunchHandler :
    IUiEventHandler<InteractiveUpdateRequested>,
    IEventHandler<AppShutdownRequestedForUpdate>
{
    private readonly IFileSigningValidatorWrapper _fileSigningValidator;
    private readonly IFileIO _fileIO;
    private readonly IProcessLauncher _processLauncher;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptions<CertificatesConfig> _certificatesConfig;
    private readonly IEventFacade _eventFacade;
    private readonly IRegistryFacade _registryFacade;
    private readonly ILogger<InteractiveUpdateLaunchHandler> _logger;
    /// <summary>
    /// Exit code treated as the user cancelling; it is logged as a warning and reported as -1
    /// instead of the raw code.
    /// </summary>
    public const int InnoSetupCancelledDuringInstalling = 5;
    /// <summary>
    /// Starts empty and is replaced by each AppShutdownRequestedForUpdate; the lock, signature
    /// check, launch and every log line use the latest value.
    /// </summary>
    private string _updateExePath;

    public InteractiveUpdateLaunchHandler(IFileSigningValidatorWrapper fileSigningValidator, IFileIO fileIO,
        IProcessLauncher processLauncher, IEventFacade eventFacade,
        IRegistryFacade registryFacade, ILogger<InteractiveUpdateLaunchHandler> logger,
        IDeveloperAnalytics developerAnalytics, IOptions<CertificatesConfig> certificatesConfig)
    {
        _fileSigningValidator = fileSigningValidator;
        _fileIO = fileIO;
        _processLauncher = processLauncher;
        _developerAnalytics = developerAnalytics;
        _certificatesConfig = certificatesConfig;
        _eventFacade = eventFacade;
        _registryFacade = registryFacade;
        _logger = logger;
        _updateExePath = string.Empty;
    }

    public async Task Handle(InteractiveUpdateRequested message, CancellationToken cancellationToken)
    {
        try
        {
            await LaunchInstaller().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Any exception from locking, validating or launching ends here; the failure event
            // carries -1 because no exit code exists.
            _logger.LogError(e, "Error starting process {Path}", _updateExePath);
            _developerAnalytics.SendDeveloperAnalyticsEvent("Error starting interactive update", LogLevel.Error);

            await _eventFacade.PublishAsync(new UpdateInstallFailed(-1), cancellationToken).ConfigureAwait(false);
        }
    }

    public Task Handle(AppShutdownRequestedForUpdate message, CancellationToken token)
    {
        _updateExePath = message.UpdateExePath;
        // Registration happens as soon as the path is known, whether or not the interactive launch
        // later succeeds.
        RegisterUpdateForNextReboot();

        return Task.CompletedTask;
    }

    private void RegisterUpdateForNextReboot()
    {
        // These arguments add /LOG to the ones StartProcess uses for the interactive launch.
        _registryFacade.SafeRegisterRunOnceExecutable(_updateExePath, "/SILENT /LAUNCHAPP=true /LOG");
    }

    private async Task LaunchInstaller()
    {
        // The file lock is held until the installer process exits, covering both the signature
        // check and the launch; using disposes it even if either step throws.
        using (_fileIO.GetFileLock(_updateExePath))
        {
            if (!ValidateSignature())
            {
                // A failed signature publishes no event; only the log and analytics report it.
                return;
            }

            await StartProcess().ConfigureAwait(false);
        }
    }

    private bool ValidateSignature()
    {
        // The expected signer is built from the thumbprint, name and OID of the Current entry in
        // CertificatesConfig.
        if (_fileSigningValidator.IsValid(_updateExePath,
                new(_certificatesConfig.Value.Current.Thumbprint, _certificatesConfig.Value.Current.Name,
                    _certificatesConfig.Value.Current.Oid)))
        {
            return true;
        }

        _logger.LogError("Could not verify signature {Path}", _updateExePath);
        _developerAnalytics.SendDeveloperAnalyticsEvent("Error verifying certificate of interactive update",
            LogLevel.Error);
        return false;
    }

    private async Task StartProcess()
    {
        var exitCode = _processLauncher.LaunchAndWait(_updateExePath, "/SILENT /LAUNCHAPP=true");

        // A null result is treated as the process not starting and reported as failure code -1.
        if (exitCode == null)
        {
            _logger.LogError("Error starting process {Path}", _updateExePath);
            _developerAnalytics.SendDeveloperAnalyticsEvent("Error starting interactive update", LogLevel.Error);

            await _eventFacade.PublishAsync(new UpdateInstallFailed(-1)).ConfigureAwait(false);
            return;
        }

        // For example, exit code 5 logs a cancellation warning and publishes -1, while exit code 2
        // publishes UpdateInstallFailed(2); exit code 0 also reaches the final branch.
        if (exitCode == InnoSetupCancelledDuringInstalling)
        {
            _logger.LogWarning("User cancelled interactive update");

            await _eventFacade.PublishAsync(new UpdateInstallFailed(-1)).ConfigureAwait(false);
            return;
        }

        _logger.LogError("Error starting interactive update for {Path}, error code: {ErrorCode}", _updateExePath,
            exitCode);
        await _eventFacade.PublishAsync(new UpdateInstallFailed(exitCode.Value)).ConfigureAwait(false);
    }
}
