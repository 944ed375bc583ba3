/*
 * Settings page for dark web breach scanning. Availability comes from feature config when the tab
 * initialises. On activation and on user-changed messages it fetches the subscription through the
 * manager, then the breaches, then fills the header, counter and totals texts and passes the array
 * to the tab view model. BreachScannerEnabled is nullable: null means a request is running, and
 * the toggle ignores clicks until UpdateLeaks sets it back from the subscription. Several async
 * calls start without being awaited, so their continuations can interleave with message handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Settings.BreachScanner
{
    /// <summary>
    /// Leak-changed messages re-read the breaches from the cached subscription; user-changed
    /// messages start or clear the whole check.
    /// </summary>
    [SettingsPage(SettingType.BreachScanner)]
    public class BreachScannerViewModel : TabScreen,
        IHandle<BreachScannerLeakChangedMessage>,
        IHandle<BreachScannerUserChangedMessage>
    {
        public BreachScannerTabViewModel BreachScannerTabViewModel { get; }
        
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private readonly IBreachScannerManager _breachScannerManager;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Null while a subscription fetch or change is running; ToggleBreachScanner returns early
        /// on null.
        /// </summary>
        private bool? _breachScannerEnabled;
        /// <summary>
        /// Non-nullable copy set together with BreachScannerEnabled; unlike it, this one is never
        /// set to null during a request.
        /// </summary>
        private bool _breachScannerEnabledSoftCache;
        /// <summary>
        /// Starts false and becomes true only in the user-changed handler, so an activation before
        /// such a message shows the no-leaks state.
        /// </summary>
        private bool _userSubscriptionActive;
        private bool _foundBreaches;
        private bool _showLoader;
        
        private string _email;
        private string _lastCheck;
        private string _counterText;
        private string _breachTotals;
        private string _breachScannerSecondHeaderText;

        private bool _userHasRalreRaInstalled;
        private string _darkWebMonitorRalreRaHeader;
        private string _darkWebMonitorRalreRaDescription;

        public BreachScannerViewModel(
            IFeatureConfigFacade featureConfigFacade,
            BreachScannerTabViewModel breachScannerTabViewModel,
            IBreachScannerManager breachScannerManager,
            ITranslationProvider translationProvider)
            : base(
                "605meor309",
                "dark_web_monitor",
                "breach_scanner_settings_tab"
            )
        {
            BreachScannerTabViewModel = breachScannerTabViewModel;
            _featureConfigFacade = featureConfigFacade;
            _breachScannerManager = breachScannerManager;
            _translationProvider = translationProvider;
            Weight = 8;
            ShowLoader = false;
            DisplayName = Translations.BreachScannerHeader;
        }

        public bool? BreachScannerEnabled
        {
            get => _breachScannerEnabled;
            set => Set(ref _breachScannerEnabled, value);
        }
        public bool BreachScannerEnabledSoftCache
        {
            get => _breachScannerEnabledSoftCache;
            set => Set(ref _breachScannerEnabledSoftCache, value);
        }
        public string Title
        {
            get => TranslationKeys.TitleBreachScanner.GetValue();
            set { }
        }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string LastCheck
        {
            get => _lastCheck;
            set => Set(ref _lastCheck, value);
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string BreachTotals
        {
            get => _breachTotals;
            set => Set(ref _breachTotals, value);
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string CounterText
        {
            get => _counterText;
            set => Set(ref _counterText, value);
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public bool FoundBreaches
        {
            get => _foundBreaches;
            set => Set(ref _foundBreaches, value);
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public bool ShowLoader
        {
            get => _showLoader;
            set => Set(ref _showLoader, value);
        }

        public bool UserSubscriptionActive
        {
            get => _userSubscriptionActive;
            set => Set(ref _userSubscriptionActive, value);
        }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string BreachScannerSecondHeaderText
        {
            get => _breachScannerSecondHeaderText;
            set => Set(ref _breachScannerSecondHeaderText, value);
        }

        public BreachScannerSubscriptions Subscription { get; set; }
        public BreachScannerBreaches[] Breaches { get; set; }
        /// <summary>
        /// Snapshot of the last applied breaches, used by UpdateLeaks to skip redrawing an
        /// unchanged list.
        /// </summary>
        public List<BreachScannerBreaches> BreachesUpdateCheck { get; set; }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string TroubleshooterControlHeader
        {
            get => Translations.BreachScannerSubscribeNowHeader;
            set { }
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string TroubleshooterControlBody
        {
            get => Translations.BreachScannerSubscribeNowDescription;
            set { }
        }
        [Obsolete("WVPN-3328 remove after new ui launched")]
        public string TroubleshooterControlPrimaryAction
        {
            get => Translations.BreachScannerSubscribeNow;
            set { }
        }

        public string DarkWebMonitorRalreRaHeader
        {
            get => _darkWebMonitorRalreRaHeader;
            set => Set(ref _darkWebMonitorRalreRaHeader, value);
        }

        public string DarkWebMonitorRalreRaDescription
        {
            get => _darkWebMonitorRalreRaDescription;
            set => Set(ref _darkWebMonitorRalreRaDescription, value);
        }

        public string DarkWebMonitorRalreRaButtonText
        {
            get => TranslationKeys.DarkWebMonitorRalreRaButton.GetValue();
            set { }
        }

        public bool UserHasRalreRaInstalled
        {
            get => _userHasRalreRaInstalled;
            set => Set(ref _userHasRalreRaInstalled, value);
        }

        /// <summary>
        /// Available is later checked by the user-changed handler, which ignores messages while it
        /// is false.
        /// </summary>
        public override async Task OnTabInitializingAsync()
        {
            Available = await _featureConfigFacade.IsBreachScannerEnabled();
        }

        /// <summary>
        /// StartDwmCheck is not awaited, so activation does not wait for the network; true makes it
        /// re-read the RalreRa state and clear the toggle.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            #pragma warning disable 4014
            StartDwmCheck(true);
            #pragma warning restore 4014
        }

        /// <summary>
        /// Inverts the current state; the loader shows only when switching on. For example, Value
        /// false gives enabled true and ShowLoader true. Setting null blocks repeat clicks until
        /// UpdateLeaks restores the value.
        /// </summary>
        public async Task ToggleBreachScanner()
        {
            if (!BreachScannerEnabled.HasValue)
                return;

            ShowLoader = !BreachScannerEnabled.Value;
            bool enabled = !BreachScannerEnabled.Value;
            BreachScannerEnabled = null;
            Subscription = await _breachScannerManager.ChangeSubscriptionState(enabled);
            // UpdateBreachValues starts UpdateLeaks without awaiting it, so the click analytics go
            // out before the breach list finishes loading.
            UpdateBreachValues(true);
            _breachScannerManager.SendSwitchClickAnalytics(enabled);
        }

        public async Task TroubleshootButtonClick()
        {
            await _breachScannerManager.ActivateAccount();
        }

        public async Task OpenMoreAboutPage()
        {
            await _breachScannerManager.OpenDarkWebMonitorMoreInfo();
        }

        /// <summary>
        /// With no active user subscription, no manager call is made; the legacy texts are cleared
        /// and both enabled flags become false.
        /// </summary>
        private async Task StartDwmCheck(bool isFromOnActivateAsync = false)
        {
            if (!UserSubscriptionActive)
            {
                UpdateNoLeaks();
                BreachScannerEnabled = BreachScannerEnabledSoftCache = false;
                return;
            }

            // Only the activation path refreshes the RalreRa state and nulls the toggle; the
            // message path keeps the current toggle value while fetching.
            if (isFromOnActivateAsync)
            {
                UserHasRalreRaInstalled = _breachScannerManager.IsRalreRaInstalled();
                UpdateRalreRaTexts();
                BreachScannerEnabled = null;
            }

            Subscription = await _breachScannerManager.GetSubscription();
            // The analytics flag equals isFromOnActivateAsync, so the user-changed path passes
            // false and UpdateLeaks skips UpdateAnalytics.
            UpdateBreachValues(isFromOnActivateAsync);
        }
        
        /// <summary>
        /// Picks the header and description pair according to whether RalreRa is installed.
        /// </summary>
        private void UpdateRalreRaTexts()
        {
            if (UserHasRalreRaInstalled)
            {
                DarkWebMonitorRalreRaHeader = TranslationKeys.DarkWebMonitorAlreadyUsingRalreRaHeader.GetValue();
                DarkWebMonitorRalreRaDescription =
                    TranslationKeys.DarkWebMonitorPersonalInformationProtectedDescription.GetValue();
                return;
            }

            DarkWebMonitorRalreRaHeader = TranslationKeys.DarkWebMonitorRalreRaHeader.GetValue();
            DarkWebMonitorRalreRaDescription = TranslationKeys.DarkWebMonitorRalreRaDescription.GetValue();
        }

        /// <summary>
        /// Email text is built even with no subscription, using an empty address. LastCheck keeps
        /// its old value when there is no sync date. UpdateLeaks is started without being awaited.
        /// </summary>
        private void UpdateBreachValues(bool sendBreachScannerStateMessagingBusEvent = true)
        {
            Email = string.Format(Translations.EmailBreachScanner, Subscription?.Email ?? string.Empty);
            if (Subscription != null)
            {
                // Update the last dark web check date
                if (Subscription.LastSyncDate != null)
                {
                    // ToShortDateString formats with the current culture.
                    LastCheck = string.Format(Translations.LastCheckBreachscanner, Subscription.LastSyncDate?.ToShortDateString());               
                }
            }
            UpdateLeaks(sendBreachScannerStateMessagingBusEvent);
        }

        /// <summary>
        /// Fetches breaches only for an enabled subscription, then always restores the toggle from
        /// the subscription and hides the loader.
        /// </summary>
        private async Task UpdateLeaks(bool sendBreachScannerStateMessagingBusEvent)
        {
            if (Subscription?.Enabled == true)
            {
                // Breaches is null on the first run and after UpdateNoLeaks, so the snapshot
                // starts empty and the next comparison cannot match.
                if (Breaches == null)
                {
                    BreachesUpdateCheck = new List<BreachScannerBreaches>();
                }
                
                var breaches = await _breachScannerManager.GetBreaches();
                Breaches = breaches?.Value;

                // Skips redrawing only when the new array is non-empty and equals the snapshot
                // element by element under the element type's default equality. Three unchanged
                // breaches keep the current counters; a null or empty result is always applied.
                if (Breaches != null && Breaches.Length != 0 &&  BreachesUpdateCheck.Count == Breaches.Length && BreachesUpdateCheck.SequenceEqual(Breaches))
                {
                    // No change no update
                }
                else
                {
                    // A null result keeps the previous snapshot.
                    if (Breaches != null) BreachesUpdateCheck = Breaches.ToList();
                    // A null or empty result goes to UpdateNoLeaks, which also sets Breaches to
                    // null.
                    FoundBreaches = Breaches?.Any() == true;
                    if (FoundBreaches)
                    {
                        UpdateLeaksValue();
                    }
                    else
                    {
                        UpdateNoLeaks();
                    }
                }
            }
            else
            {
                UpdateNoLeaks();
            }

            // Runs on every path and replaces the in-progress null; with no subscription both
            // flags become false.
            BreachScannerEnabled = BreachScannerEnabledSoftCache = Subscription?.Enabled ?? false;
            ShowLoader = false;
            
            // Value is non-null because the line above assigned it. The count is 0 after
            // UpdateNoLeaks, because that method nulls Breaches.
            if(sendBreachScannerStateMessagingBusEvent)
                _breachScannerManager.UpdateAnalytics(BreachScannerEnabled.Value, Breaches?.Count() ?? 0);
        }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        private void UpdateLeaksValue()
        {
            // countBreach counts only unacknowledged breaches, while the tab view model gets the
            // full array with empty email and lastCheck.
            var countBreach = Breaches.Count(x => !x.Acknowledged);
            UpdateBreachTotals(countBreach);
            
            BreachScannerTabViewModel.UpdateBreaches(Breaches, string.Empty, string.Empty);
            
            // Caps the badge: 150 open breaches show MaxCounterBadgeValue, 7 show "7", and 0 (all
            // acknowledged) shows the zero badge and the zero-leak header.
            if (countBreach >= 100)
            {
                CounterText = ConstResources.MaxCounterBadgeValue;
                BreachScannerSecondHeaderText = Translations.BreachScannerLeaksHeader;
            }
            else if (countBreach > 0 && countBreach < 100)
            {
                CounterText = countBreach + "";
                BreachScannerSecondHeaderText = Translations.BreachScannerLeaksHeader;
            }
            else
            {
                CounterText = ConstResources.ZeroCounterBadgeValue;
                BreachScannerSecondHeaderText = Translations.BreachScannerLeakZeroHeader;
            }
        }
        
        [Obsolete("WVPN-3328 remove after new ui launched")]
        private void UpdateNoLeaks()
        {
            BreachScannerSecondHeaderText = Translations.BreachScannerSafeHeader;
            CounterText = string.Empty;
            BreachTotals = string.Empty;
            Breaches = null;
            FoundBreaches = false;
        }

        [Obsolete("WVPN-3328 remove after new ui launched")]
        private void UpdateBreachTotals(int countBreach)
        {
            // For example, 2 unacknowledged and 3 acknowledged breaches format the totals with 2
            // and 3; an empty array blanks the text.
            BreachTotals = string.Format(Translations.TotalsBreachesBreachScanner,
                countBreach, Breaches.Count(x => x.Acknowledged));

            if (!Breaches.Any())
            {
                BreachTotals = string.Empty;
            }
        }

        public async Task OpenRalreRaUrl()
        {
            await _breachScannerManager.OpenRalreRaUrl(UserHasRalreRaInstalled);
        }

        /// <summary>
        /// Uses the cached Subscription without fetching it again, and the default argument sends
        /// the analytics.
        /// </summary>
        public Task HandleAsync(BreachScannerLeakChangedMessage message, CancellationToken cancellationToken)
        {
            UpdateBreachValues();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignored while the page is unavailable. An active user starts the check without awaiting
        /// it; an inactive user clears the flags and the texts at once.
        /// </summary>
        public Task HandleAsync(BreachScannerUserChangedMessage message, CancellationToken cancellationToken)
        {
            if (Available)
            {
                if (message.UserSubscriptionActive)
                {
                    UserSubscriptionActive = true;
                    #pragma warning disable 4014
                    StartDwmCheck();
                    #pragma warning restore 4014
                }
                else
                {
                    UserSubscriptionActive = BreachScannerEnabledSoftCache = false;
                    UpdateNoLeaks();
                }
            }

            return Task.CompletedTask;
        }
    }
}
