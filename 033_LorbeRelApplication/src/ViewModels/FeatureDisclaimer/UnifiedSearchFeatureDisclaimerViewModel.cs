/*
 * Supplies the content and button behaviour for one walkthrough feature disclaimer step: a
 * localized title and description, a visible primary button, and analytics calls when the step is
 * shown and when the primary button is clicked. It is enabled only when both config flags and the
 * user setting allow it, and it reports itself as not closeable.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.FeatureDisclaimer;

public sealed class UnifiedSearchFeatureDisclaimerViewModel(
    IBridaLiaAnalytics analytics,
    IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
    IAppSettingsManager settingsManager
) : IWalkthroughFeatureDisclaimer
{
    /// <summary>
    /// The button is created once per instance, so its text is translated at construction, whereas
    /// the title and description are translated on each read.
    /// </summary>
    public FeatureDisclaimerButton PrimaryButton { get; } = new FeatureDisclaimerButton
    {
        Text = TranslationKeys.HomeOnboardingPrimaryButton.GetEnumValue(),
        IsVisible = true,
    };

    public FeatureDisclaimerButton SecondaryButton { get; } = new();

    public string TitleText => TranslationKeys.OnboardingLeap2UnifiedSearchTitle.GetEnumValue();

    public string DescriptionText =>
        TranslationKeys.OnboardingLeap2UnifiedSearchDescription.GetEnumValue();

    /// <summary>
    /// With a title T and a description D, this yields "T. D.".
    /// </summary>
    public string AltText => $"{TitleText}. {DescriptionText}.";

    public bool IsCloseable => false;

    public int Order => 1;

    public bool IsFeatureEnabled()
    {
        var config = lorbeRelFeatureConfig.CurrentValue;
        // The checks short-circuit left to right, so a null config or either config flag being off
        // returns false without reading the app settings.
        return config is not null
            && config.IsLeapDashboardEnabled
            && config.IsLeapFeatureDisclaimerEnabled
            && settingsManager.Get().LeapWalkthroughFeatureDisclaimerEnabled;
    }

    public Task PrimaryButtonClick(CancellationToken ct)
    {
        analytics.ButtonClicked("home_walkthrough_2", "next", null);
        return Task.CompletedTask;
    }

    public Task SecondaryButtonClick(CancellationToken ct)
    {
        return Task.CompletedTask;
    }

    public Task CloseButtonClick(CancellationToken ct)
    {
        return Task.CompletedTask;
    }

    public Task ShowFeature(CancellationToken ct)
    {
        analytics.TabOrScreenShown(string.Empty, "home_walkthrough_2", null);
        return Task.CompletedTask;
    }
}
