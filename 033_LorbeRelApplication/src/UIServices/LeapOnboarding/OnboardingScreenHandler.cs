/*
 * Startup step that opens the onboarding flow and waits for it to finish. It starts the
 * best-server fetch without awaiting it, asks whether the promotional onboarding applies, and then
 * navigates through the dispatcher to either the promotional or the standard onboarding. It
 * returns the result of waiting on the shared completion state.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.UIServices.Shell.Startup;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

public sealed class OnboardingScreenHandler : IStartupViewHandler
{
    private readonly INavigator _navigator;
    private readonly IBestServerProvider _bestServerProvider;
    private readonly ILogger<OnboardingScreenHandler> _logger;
    private readonly IPromotionOnboardingAvailabilityProvider _promotionOnboardingAvailabilityProvider;
    private readonly IAppSettingsManager _settings;
    private readonly OnboardingCompletionState _onboardingCompletionState;
    private readonly IDispatcher _dispatcher;

    public OnboardingScreenHandler(
        INavigator navigator,
        IBestServerProvider bestServerProvider,
        IAppSettingsManager settingsManager,
        OnboardingCompletionState onboardingCompletionState,
        IDispatcher dispatcher,
        ILogger<OnboardingScreenHandler> logger,
        IPromotionOnboardingAvailabilityProvider promotionOnboardingAvailabilityProvider)
    {
        _navigator = navigator;
        _bestServerProvider = bestServerProvider;
        _logger = logger;
        _promotionOnboardingAvailabilityProvider = promotionOnboardingAvailabilityProvider;
        _settings = settingsManager;
        _onboardingCompletionState = onboardingCompletionState;
        _dispatcher = dispatcher;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Starting to execute {Name}", nameof(OnboardingScreenHandler));

        // Left running in the background, with failures handed to SafeIgnore, so onboarding does
        // not wait on the server fetch.
        _bestServerProvider.InitializeBestServerFetch(cancellationToken).SafeIgnore(_logger);

        // Sits outside the try below, so an exception here propagates to the caller.
        bool showPromotional = await _promotionOnboardingAvailabilityProvider.IsPromotionOnboardingAvailableAsync(cancellationToken);

        _logger.LogInformation("Navigating to {Flow} onboarding", showPromotional ? "promotional" : "standard");

        try
        {
            await _dispatcher.InvokeAsync(
                () => showPromotional
                    ? _navigator.NavigateToOnboardingPromotional(ref cancellationToken)
                    : _navigator.NavigateToOnboarding(ref cancellationToken));
        }
        catch (Exception exception)
        {
            // If navigation fails, onboarding is recorded as completed, so the onboarding-state
            // checks elsewhere treat this user as onboarded, and false is returned.
            _settings.Save(x => x.OnboardingCompleted = true);
            _logger.LogError(exception, "Navigation to onboarding failed");
            return false;
        }

        // Completes when the onboarding flow signals completion through the shared state; its
        // boolean becomes this step's result.
        return await _onboardingCompletionState.WaitForOnboardingCompletionAsync(cancellationToken);
    }
}
