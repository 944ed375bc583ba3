/*
 * Onboarding step for leaked-data monitoring that reports a fixed position and analytics name and
 * exposes light and dark background image URIs. It picks its title key from the current user's
 * subscription and logs a screen-shown analytics event each time it is activated.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

public class DarkWebMonitorViewModel(
    IBridaLiaAnalytics analytics,
    ICurrentUser currentUser) : Screen, ILeapOnboardingStep
{
    private readonly IBridaLiaAnalytics _analytics = analytics;
    private readonly ICurrentUser _currentUser = currentUser;

    /// <summary>
    /// The other onboarding steps in this document use 10 and 50.
    /// </summary>
    public int Position => 30;
    public string AnalyticsScreenName => "onboarding_dwm_screen";
    public event EventHandler? NavigateNextRequested;

    public string BackgroundLightImageSource => "pack://application:,,,/Views/LeapOnboarding/Assets/OnboardingDarkWebMonitorBackground_light.png";
    public string BackgroundDarkImageSource => "pack://application:,,,/Views/LeapOnboarding/Assets/OnboardingDarkWebMonitorBackground_dark.png";

    /// <summary>
    /// Users with an active monitor pro subscription get the keep-knowing upgrade title and
    /// everyone else gets the default one; no change notification is raised, so the title updates
    /// only when a binding reads it again.
    /// </summary>
    public TranslationKeys Title => _currentUser.IsMonitorProSubscriptionActive() ? TranslationKeys.ObUpgradeKeepKnowingWhenDataIsLeaked : TranslationKeys.ObKnowWhenDataIsLeaked;
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }
}
