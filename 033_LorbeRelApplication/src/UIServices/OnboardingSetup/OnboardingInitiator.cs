/*
 * Shows the express onboarding dialog when the user or the user's status changes, and records
 * completion afterwards. Both change callbacks run the same Initiate sequence. A SkipOnboarding
 * launch argument marks the user onboarded without a dialog; otherwise
 * OnboardingVisibilityConfigurator decides. If it allows the dialog, the modal is shown and the
 * OnboardingCompleted flag is saved once the awaited call returns.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using IStartupArgumentsAccessor = LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgumentsAccessor;

namespace LorbeRel.Application.UIServices.OnboardingSetup;

public class OnboardingInitiator : IOnUserStatusChange,
    IAppEvent,
    IOnUserChange
{
    private readonly IOnboardingVisibilityConfigurator _onboardingVisibilityConfigurator;
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly IAppSettingsManager _settingsManager;
    private readonly BrareVan.LorbeRel.Infrastructure.UI.Abstractions.IDialogService _dialogService;

    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        await Initiate();
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        await Initiate();
    }
    public OnboardingInitiator(
        IOnboardingVisibilityConfigurator onboardingVisibilityConfigurator,
        LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgumentsAccessor startupArgumentsAccessor,
        IAppSettingsManager settingsManager,
        BrareVan.LorbeRel.Infrastructure.UI.Abstractions.IDialogService dialogService)
    {
        _onboardingVisibilityConfigurator = onboardingVisibilityConfigurator;
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _settingsManager = settingsManager;
        _dialogService = dialogService;
    }
    private async Task Initiate()
    {
        // Checked before the visibility rules, so the skip argument marks the user onboarded even
        // when onboarding would not be shown.
        if (_startupArgumentsAccessor.InitialLaunchArguments.SkipOnboarding)
        {
            SetUserOnboarded();
            return;
        }

        // ShouldShowOnboarding can itself save the flag as completed, for Meshnet builds and
        // VPN-only subscriptions.
        if (!_onboardingVisibilityConfigurator.ShouldShowOnboarding())
        {
            return;
        }

        await _dialogService.ShowModal("ExpressOnboardingViewModel");
        // Saving after the dialog means a later user or status change finds the flag set and does
        // not open the dialog again.
        SetUserOnboarded();
    }

    private void SetUserOnboarded()
    {
        _settingsManager.Save(settings => { settings.OnboardingCompleted = true; });
    }
}
