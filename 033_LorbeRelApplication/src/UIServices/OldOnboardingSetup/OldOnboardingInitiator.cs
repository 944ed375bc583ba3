/*
 * On each user or user-status change, decides whether to show the old express onboarding dialog
 * and marks onboarding completed once it closes. A command-line skip flag marks onboarding
 * completed without showing anything; otherwise the visibility configurator decides. The user and
 * the cancellation token are not used, and the dialog is opened by view-model name.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldOnboardingInitiator : IOnUserStatusChange, ISequentialAppEvent
{
    private readonly IOldOnboardingVisibilityConfigurator _oldOnboardingVisibilityConfigurator;
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IDialogService _dialogService;
    private readonly ILogger<OldOnboardingInitiator> _logger;

    public OldOnboardingInitiator(
        IOldOnboardingVisibilityConfigurator oldOnboardingVisibilityConfigurator,
        IStartupArgumentsAccessor startupArgumentsAccessor,
        IAppSettingsManager settingsManager,
        IDialogService dialogService,
        ILogger<OldOnboardingInitiator> logger)
    {
        _oldOnboardingVisibilityConfigurator = oldOnboardingVisibilityConfigurator;
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _settingsManager = settingsManager;
        _dialogService = dialogService;
        _logger = logger;
    }

    /// <summary>
    /// Sequencing weight exposed through ISequentialAppEvent; it is lower than the 0 used by
    /// OnboardingInitiator.
    /// </summary>
    public int Weight => -1;

    /// <summary>
    /// Both notifications run the same check; once the completion flag is saved, the configurator
    /// returns false and later calls show nothing.
    /// </summary>
    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        => await Initiate();

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
        => await Initiate();

    private async Task Initiate()
    {
        // The skip flag is checked first, so it marks onboarding completed even for users the
        // configurator would never show it to.
        if (_startupArgumentsAccessor.InitialLaunchArguments.SkipOnboarding)
        {
            _logger.LogInformation("The old onboarding skipped because of command-line parameters.");
            SetUserOnboarded();
            return;
        }
        if (!_oldOnboardingVisibilityConfigurator.ShouldShowOnboarding())
        {
            _logger.LogInformation("The old onboarding should not be shown.");
            return;
        }

        // The completion flag is saved only after the modal returns; if ShowModal throws, the flag
        // stays unset and the dialog can come back on the next user change.
        await _dialogService.ShowModal("OldExpressOnboardingViewModel");
        SetUserOnboarded();
    }

    private void SetUserOnboarded()
    {
        _settingsManager.Save(settings => { settings.OnboardingCompleted = true; });
    }
}
