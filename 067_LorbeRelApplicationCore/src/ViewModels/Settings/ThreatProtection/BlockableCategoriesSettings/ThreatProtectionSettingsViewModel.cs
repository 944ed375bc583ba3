/*
 * Shows the threat categories held by the categories manager in a bindable list, writes each user
 * change back and then reloads the list from the manager. A load fetches the categories, checks
 * their count against the BlockableCategory enum for analytics, and refills the same collection
 * instance. ChangeStatus ends in that load, and so does every ActiveProtectionsListChangedMessage.
 * Changes to a malware-area category are written only when the demand resolver reports that all
 * demands were accepted; otherwise the reload puts back the stored values.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using LorbeRel.Application.Core.Services.Localization;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings
{
    public class ThreatProtectionSettingsViewModel : Screen,
        IHandle<ActiveProtectionsListChangedMessage>
    {
        /// <summary>
        /// Milliseconds that ChangeStatus waits after writing a category before it reloads the
        /// list.
        /// </summary>
        private const int AnimationLength = 120;
        private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
        private readonly ITranslationProvider _translationProvider;

        /// <summary>
        /// Starts empty rather than null, and loads clear and refill this instance instead of
        /// replacing it.
        /// </summary>
        private ObservableCollection<ThreatCategory> _threatCategories = new ObservableCollection<ThreatCategory>();
        public ObservableCollection<ThreatCategory> ThreatCategories
        {
            get => _threatCategories;
            set => Set(ref _threatCategories, value);
        }

        public DNSFilteringToggleViewModel DNSFilteringToggle { get; }

        public ThreatProtectionSettingsViewModel(
            IThreatProtectionCategoriesManager threatProtectionCategoriesManager,
            IThreatProtectionAnalytics analytics,
            IThreatProtectionDemandResolver threatProtectionDemandResolver,
            DNSFilteringToggleViewModel dnsFilteringToggle,
            ITranslationProvider translationProvider)
        {
            _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
            _analytics = analytics;
            _threatProtectionDemandResolver = threatProtectionDemandResolver;
            _translationProvider = translationProvider;
            DNSFilteringToggle = dnsFilteringToggle;
            // Caliburn.Micro ties the toggle's activation, deactivation and closing to this
            // screen's own.
            DNSFilteringToggle.ConductWith(this);
        }

        public void Close()
        {
            TryCloseAsync();
        }

        public async Task SetupAllowedCategoriesAsync()
        {
            var categories = await _threatProtectionCategoriesManager.GetThreatCategoriesAsync();
            // A null result leaves the current list as it is and skips the analytics check.
            if (categories is not null)
            {
                SetAnalyticsContext(categories);

                ThreatCategories.Clear();
                ThreatCategories.AddRange(categories);
            }
        }

        public async Task ChangeStatus(ThreatCategory category)
        {
            // For a malware-area category with demands not all accepted, nothing is written; the
            // reload replaces the items, so the Enabled value the user changed is dropped and the
            // stored one is shown.
            if (category.CategoryArea == BlockableCategoryArea.Malware && !await _threatProtectionDemandResolver.UserAcceptedAllDemands())
            {
                await SetupAllowedCategoriesAsync();
            }
            else
            {
                await _threatProtectionCategoriesManager.SetAllowedCategory(category.Id, category.Enabled);
                // The list is rebuilt 120 ms after the write, not at once.
                await Task.Delay(AnimationLength);
                await SetupAllowedCategoriesAsync();
            }
        }

        private void SetAnalyticsContext(System.Collections.Generic.IEnumerable<ThreatCategory> categories)
        {
            // The expected count is every enum value except Malware and Unknown; for example, with
            // six values in the enum four categories are expected, and a load returning three logs
            // "showed only 3 of 4".
            var blockableCategories = Enum.GetValues(typeof(BlockableCategory))
                .Cast<BlockableCategory>()
                .Count(x => x != BlockableCategory.Malware && x != BlockableCategory.Unknown);

            if (blockableCategories != categories.Count())
            {
                // Logged for any mismatch, including more categories than expected.
                _analytics.LogError(1001, $"Threat Protection Settings showed only {categories.Count()} of {blockableCategories} categories.");
            }

            // Runs on every non-null load, after the count check.
            _threatProtectionCategoriesManager.SetAnalyticsContext();
        }

        public async Task HandleAsync(ActiveProtectionsListChangedMessage message, System.Threading.CancellationToken token)
        {
            // Any change to the active protections list triggers a full reload.
            await SetupAllowedCategoriesAsync();
        }
    }
}
