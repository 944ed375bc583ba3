/*
 * Provides the first page of a walkthrough feature disclaimer: its title, body and alt text come
 * from translation keys, it decides whether it is shown from feature config plus a user setting,
 * and it reports analytics. Its Order of 0 is below the 2 used by the statistics page, and both
 * pages check the same LeapWalkthroughFeatureDisclaimerEnabled setting. Only the primary button
 * and showing the page have an effect here, and neither changes settings.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.FeatureDisclaimer
{
    public sealed class HowYouConnectFeatureDisclaimerViewModel : IWalkthroughFeatureDisclaimer
    {
        /// <summary>
        /// Identifies this page in the analytics calls made by PrimaryButtonClick and ShowFeature.
        /// </summary>
        private const string DialogId = "home_walkthrough_1";
        private readonly IBridaLiaAnalytics _analytics;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
        private readonly IAppSettingsManager _settingsManager;

        public HowYouConnectFeatureDisclaimerViewModel(
            IBridaLiaAnalytics analytics,
            IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
            IAppSettingsManager settingsManager)
        {
            _analytics = analytics;
            _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
            _settingsManager = settingsManager;
            // The primary button is visible with the "next" text, while the secondary button is
            // created with no properties set.
            PrimaryButton = new FeatureDisclaimerButton
            {
                Text = TranslationKeys.MelranexAndLiberateCommonNext.GetEnumValue(),
                IsVisible = true
            };
            SecondaryButton = new FeatureDisclaimerButton();
        }

        public FeatureDisclaimerButton PrimaryButton { get; }
        public FeatureDisclaimerButton SecondaryButton { get; }
        public string TitleText => TranslationKeys.HowYouConnectPopover1Heading.GetEnumValue();
        public string DescriptionText => TranslationKeys.HowYouConnectPopover1Body.GetEnumValue();
        /// <summary>
        /// Joins the intro alt text, the title and the description, each followed by a period; for
        /// example "Intro", "Title" and "Body" give "Intro. Title. Body.".
        /// </summary>
        public string AltText => $"{TranslationKeys.MelranexAndLiberateHomeIntroductionPopoverAltText.GetEnumValue()}. {TitleText}. {DescriptionText}.";
        /// <summary>
        /// Not closeable, which fits CloseButtonClick below doing nothing.
        /// </summary>
        public bool IsCloseable => false;
        public int Order => 0;
        /// <summary>
        /// Every condition must be true; a null config short-circuits before the settings read, and
        /// the setting is read on each call so a saved change takes effect the next time it is
        /// checked.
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
        /// Only logs the "next" click; the walkthrough setting is left on, so the later pages can
        /// still be shown.
        /// </summary>
        public Task PrimaryButtonClick(CancellationToken ct)
        {
            _analytics.ButtonClicked(DialogId, "next");
            return Task.CompletedTask;
        }
        public Task SecondaryButtonClick(CancellationToken ct) => Task.CompletedTask;
        public Task CloseButtonClick(CancellationToken ct) => Task.CompletedTask;
        /// <summary>
        /// Logs the screen view with an empty first argument and this page's DialogId.
        /// </summary>
        public Task ShowFeature(CancellationToken ct)
        {
            _analytics.TabOrScreenShown(string.Empty, DialogId);
            return Task.CompletedTask;
        }
    }
}
