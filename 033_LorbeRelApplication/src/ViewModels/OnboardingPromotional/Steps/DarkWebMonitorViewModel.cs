using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Localization;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;

/// <inheritdoc cref="Screen"/>
public class DarkWebMonitorViewModel : Screen, ILeapOnboardingStep
{
    /// <summary>
    /// Languages listed here get the "Short" background art; any other language, or no culture at
    /// all, falls back to "Tall". Lookup ignores case, so "DE" matches "de".
    /// </summary>
    private static readonly HashSet<string> ShortBackgroundLanguages = new(StringComparer.OrdinalIgnoreCase)
    {
        "de",
        "fr",
    };

    private readonly IBridaLiaAnalytics _analytics;
    private readonly ICurrentUser _currentUser;

    /// <summary>
    /// Initializes a new instance of the <see cref="DarkWebMonitorViewModel"/> class.
    /// </summary>
    /// <param name="analytics">Instance of <see cref="IBridaLiaAnalytics"/>.</param>
    /// <param name="currentUser">Instance of <see cref="ICurrentUser"/>.</param>
    public DarkWebMonitorViewModel(IBridaLiaAnalytics analytics, ICurrentUser currentUser)
    {
        _analytics = analytics;
        _currentUser = currentUser;
    }

    /// <inheritdoc/>
    public int Position => 30;

    /// <inheritdoc/>
    public string AnalyticsScreenName => "onboarding_dwm_screen";

    /// <inheritdoc/>
    public event EventHandler? NavigateNextRequested;

    /// <summary>
    /// Gets the background image source for the onboarding step based on the current language and theme.
    /// </summary>
    public string BackgroundLightImageSource => BuildBackgroundImageSource("light");

    /// <summary>
    /// Gets the background image source for the onboarding step based on the current language and theme.
    /// </summary>
    public string BackgroundDarkImageSource => BuildBackgroundImageSource("dark");

    /// <summary>
    /// Builds a pack URI for the Monitor background. For German in the dark theme this yields
    /// "..._Monitor_Short_dark.png", and for English in light "..._Monitor_Tall_light.png". The
    /// file name must exist under that exact variant and theme spelling or the image fails to load.
    /// </summary>
    private static string BuildBackgroundImageSource(string theme)
    {
        // Culture may be null; the null check below keeps that case on the "Tall" variant rather
        // than throwing.
        var languageCode = AppCultureProvider.Culture?.TwoLetterISOLanguageName;
        var variant = languageCode is not null && ShortBackgroundLanguages.Contains(languageCode)
            ? "Short"
            : "Tall";

        return $"pack://application:,,,/Views/LeapOnboarding/Assets/PromotionalOnboarding/PromotionalOnboardingBG_Monitor_{variant}_{theme}.png";
    }

    /// <summary>
    /// Gets the title based on the user's Monitor subscription status.
    /// </summary>
    public TranslationKeys Title => _currentUser.IsMonitorProSubscriptionActive()
        ? TranslationKeys.PromotionalOnboardingDiscoverDarkWebMonitorForProTitle
        : TranslationKeys.PromotionalOnboardingDiscoverDarkWebMonitorTitle;

    /// <inheritdoc/>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Reported on every activation, so returning to this step logs the screen again.
        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }
}
