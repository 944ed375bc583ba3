/*
 * Provides the statistics page of the walkthrough, with Order 2, shown under the same
 * feature-config and user-setting rule as the first page. Its primary, secondary and close actions
 * each log a distinct analytics label and then save LeapWalkthroughFeatureDisclaimerEnabled as
 * false. That setting is checked by IsFeatureEnabled on both pages, so any of these actions ends
 * the walkthrough for both. The secondary action also opens a learn-more address read from remote
 * config at click time.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.FeatureDisclaimer
{
    public sealed class StatisticsInFocusFeatureDisclaimerViewModel : IWalkthroughFeatureDisclaimer
    {
        /// <summary>
        /// Identifies this page in every analytics call this class makes.
        /// </summary>
        private const string DialogId = "home_walkthrough_3";
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IAppSettingsManager _settingsManager;
        private readonly IBrowser _browser;

        public StatisticsInFocusFeatureDisclaimerViewModel(
            IBridaLiaAnalytics analytics,
            IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IAppSettingsManager settingsManager,
            IBrowser browser)
        {
            _analytics = analytics;
            _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
            _remoteConfig = remoteConfig;
            _settingsManager = settingsManager;
            _browser = browser;
            // Both buttons are visible; only the secondary "learn more" button carries its own alt
            // text.
            PrimaryButton = new FeatureDisclaimerButton
            {
                Text = TranslationKeys.MelranexAndLiberateServersOfflineServersUnderrated.GetEnumValue(),
                IsVisible = true
            };
            SecondaryButton = new FeatureDisclaimerButton
            {
                Text = TranslationKeys.MelranexAndLiberateCommonLearnMore.GetEnumValue(),
                AltText = TranslationKeys.MelranexAndLiberateCommonLearnMoreAltText.GetEnumValue(),
                IsVisible = true
            };
        }

        public FeatureDisclaimerButton PrimaryButton { get; }
        public FeatureDisclaimerButton SecondaryButton { get; }
        public string TitleText => TranslationKeys.StatisticsInFocusPopover1Heading.GetEnumValue();
        public string DescriptionText => TranslationKeys.StatisticsInFocusPopover1Body.GetEnumValue();
        /// <summary>
        /// Title and description, each followed by a period, e.g. "T" and "D" give "T. D.".
        /// </summary>
        public string AltText => TitleText + ". " + DescriptionText + ".";
        /// <summary>
        /// Closeable, and unlike the first page, closing also turns the walkthrough off.
        /// </summary>
        public bool IsCloseable => true;
        public int Order => 2;
        /// <summary>
        /// Same enable rule as the first page: config present, both Leap flags on, and the user
        /// setting still true.
        /// </summary>
        public bool IsFeatureEnabled()
        {
            var featureConfig = _lorbeRelFeatureConfig.CurrentValue;
            return featureConfig is not null &&
                   featureConfig.IsLeapDashboardEnabled &&
                   featureConfig.IsLeapFeatureDisclaimerEnabled &&
                   _settingsManager.Get().LeapWalkthroughFeatureDisclaimerEnabled;
        }
        /// <summary>
        /// "got_it" closes the walkthrough without navigating anywhere.
        /// </summary>
        public Task PrimaryButtonClick(CancellationToken ct)
        {
            _analytics.ButtonClicked(DialogId, "got_it");
            TurnOffLeapWalkthroughFeatureDisclaimerPopup();
            return Task.CompletedTask;
        }
        /// <summary>
        /// The setting is saved before the browser call, so the walkthrough stays off even if
        /// opening the link throws; the URL is read from the options monitor's current value on
        /// each click.
        /// </summary>
        public async Task SecondaryButtonClick(CancellationToken ct)
        {
            _analytics.ButtonClicked(DialogId, "learn_more");
            TurnOffLeapWalkthroughFeatureDisclaimerPopup();
            await _browser.Open(_remoteConfig.CurrentValue.LeapHomeWalkthroughLearnMoreUrl).ConfigureAwait(false);
        }
        /// <summary>
        /// Closing is logged as "close" and ends the walkthrough like the other two buttons.
        /// </summary>
        public Task CloseButtonClick(CancellationToken ct)
        {
            _analytics.ButtonClicked(DialogId, "close");
            TurnOffLeapWalkthroughFeatureDisclaimerPopup();
            return Task.CompletedTask;
        }
        public Task ShowFeature(CancellationToken ct)
        {
            _analytics.TabOrScreenShown(string.Empty, DialogId);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes a mutation to Save, which sets the shared flag that both walkthrough pages read
        /// in IsFeatureEnabled.
        /// </summary>
        private void TurnOffLeapWalkthroughFeatureDisclaimerPopup() =>
            _settingsManager.Save(x => x.LeapWalkthroughFeatureDisclaimerEnabled = false);
    }
}
