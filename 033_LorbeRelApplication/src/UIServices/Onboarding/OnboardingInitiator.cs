/*
 * On user or user-status changes, shows the questionnaire onboarding dialog when the visibility
 * configurator allows it, and starts the best-server fetch just before the dialog opens.
 * Onboarding is marked completed before the dialog is shown, so a dialog that is closed, fails or
 * is interrupted is not offered again. A command-line skip flag marks onboarding completed without
 * showing any dialog.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.Onboarding;

public class OnboardingInitiator : IOnUserStatusChange, ISequentialAppEvent
{
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly IOnboardingVisibilityConfigurator _onboardingVisibilityConfigurator;
    private readonly IAppSettingsManager _settingsManager;
    private readonly IDialogService _dialogService;
    private readonly IBestServerProvider _bestServerProvider;
    private readonly ILogger<OnboardingInitiator> _logger;

    public OnboardingInitiator(
        IStartupArgumentsAccessor startupArgumentsAccessor,
        IOnboardingVisibilityConfigurator visibilityConfigurator,
        IAppSettingsManager settingsManager,
        IDialogService dialogService,
        IBestServerProvider bestServerProvider,
        ILogger<OnboardingInitiator> logger)
    {
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _onboardingVisibilityConfigurator = visibilityConfigurator;
        _settingsManager = settingsManager;
        _dialogService = dialogService;
        _bestServerProvider = bestServerProvider;
        _logger = logger;
    }

    /// <summary>
    /// Sequencing weight exposed through ISequentialAppEvent; the old onboarding initiator uses -1.
    /// </summary>
    public int Weight => 0;

    /// <summary>
    /// The user is ignored; only the cancellation token is passed on, to the best-server fetch.
    /// </summary>
    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        => await Initiate(cancellationToken);

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
        => await Initiate(cancellationToken);

    private async Task Initiate(CancellationToken cancellationToken)
    {
        // Checked before visibility, so the skip flag also marks onboarding completed for users
        // the configurator would reject.
        if (_startupArgumentsAccessor.InitialLaunchArguments.SkipOnboarding)
        {
            _logger.LogInformation("Onboarding skipped because of command-line parameters.");
            _settingsManager.Save(settings => { settings.OnboardingCompleted = true; });
            return;
        }
        if (!_onboardingVisibilityConfigurator.ShouldShowOnboarding())
        {
            _logger.LogInformation("The onboarding should not be shown.");
            return;
        }
        // Saved before ShowModal, unlike the old initiator, so the flag stays set even if the
        // modal throws or the app closes during onboarding.
        _settingsManager.Save(settings => { settings.OnboardingCompleted = true; });
        // Not awaited, so the dialog opens as soon as this call returns.
        _bestServerProvider.InitializeBestServerFetch(cancellationToken);
        await _dialogService.ShowModal("OnboardingViewModel");
    }
}
