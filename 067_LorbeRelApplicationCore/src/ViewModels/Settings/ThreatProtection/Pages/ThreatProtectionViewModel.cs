/*
 * Runs the threat protection tab: a tri-state on/off toggle, a content area that shows either the
 * onboarding screen or the activity list, and handlers that keep both in line with the initiator's
 * state. State-changed messages set ThreatProtectionEnabled and the content screen. File history
 * and now-scanning messages refresh the list only while protection is on and the tab is active.
 * The toggle first sends users who have not seen the intro to the disclaimer screen, whose
 * TurnOnThreatProtectionFromDisclaimerMessage comes back here to save the deep-scan choice and run
 * the toggle. Turning on passes an antivirus-warning check and the demand resolver before the
 * initiator starts.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ActivityList;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings;
using LorbeRel.Application.Core.ViewModels.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages
{
    public class ThreatProtectionViewModel : Screen,
        IHandle<ThreatProtectionUpdateFileHistoryMessage>,
        IHandle<ThreatProtectionUpdateFileNowScanningMessage>,
        IHandle<ThreatProtectionStateChangedMessage>,
        IHandle<TurnOnThreatProtectionFromDisclaimerMessage>
    {
        private readonly IThreatProtectionInitiator _threatProtectionInitiator;
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettings;
        private readonly IAntivirusWarningResolver _antivirusWarningResolver;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _remoteConfig;
        private readonly ThreatProtectionOnboardingViewModel _threatProtectionOnboarding;
        private readonly DisclaimerScreenViewModel _disclaimerScreenViewModel;

        public ThreatProtectionActivityListViewModel ThreatsList { get; }

        /// <summary>
        /// Null while starting or stopping, and from construction until the first state-changed
        /// message, since nothing else sets it; the toggle methods do nothing while it is null.
        /// </summary>
        private bool? _threatProtectionEnabled;
        public bool? ThreatProtectionEnabled
        {
            get => _threatProtectionEnabled;
            set => Set(ref _threatProtectionEnabled, value);
        }

        private bool _isAnimationEnabled;
        public bool IsAnimationEnabled
        {
            get => _isAnimationEnabled;
            set => Set(ref _isAnimationEnabled, value);
        }

        public ThreatProtectionSettingsViewModel SettingsViewModel { get; }

        public ThreatProtectionLiteToggleViewModel ThreatProtectionLiteToggle { get; }

        private Screen _activeContentScreen;

        public Screen ActiveContentScreen
        {
            get => _activeContentScreen;
            set => Set(ref _activeContentScreen, value);
        }

        /// <summary>
        /// Read from the translation resources once, when the screen is created.
        /// </summary>
        public override string DisplayName { get; set; } = LorbeRel.Resources.Properties.Translations.ThreatProtectionTabName;

        public ThreatProtectionViewModel(
            IThreatProtectionInitiator threatProtectionInitiator,
            ThreatProtectionActivityListViewModel activityList,
            IEventFacade eventFacade,
            IAppSettingsManager appSettings,
            IThreatProtectionDemandResolver threatProtectionDemandResolver,
            IAntivirusWarningResolver antivirusWarningResolver,
            ThreatProtectionLiteToggleViewModel threatProtectionLiteToggle,
            IThreatProtectionAnalytics analytics,
            IBrowser browser,
            IRemoteConfigSettingsManager remoteConfig,
            ThreatProtectionSettingsViewModel settingsViewModel,
            ThreatProtectionOnboardingViewModel threatProtectionOnboardingViewModel,
            DisclaimerScreenViewModel disclaimerScreenViewModel)
        {
            ThreatsList = activityList;
            ThreatProtectionLiteToggle = threatProtectionLiteToggle;
            _threatProtectionInitiator = threatProtectionInitiator;
            _eventFacade = eventFacade;
            _appSettings = appSettings;
            _threatProtectionDemandResolver = threatProtectionDemandResolver;
            _antivirusWarningResolver = antivirusWarningResolver;
            _threatProtectionOnboarding = threatProtectionOnboardingViewModel;
            _disclaimerScreenViewModel = disclaimerScreenViewModel;
            _analytics = analytics;
            _browser = browser;
            _remoteConfig = remoteConfig;
            // The lite toggle is activated, deactivated and closed together with this screen.
            ThreatProtectionLiteToggle.ConductWith(this);
            IsAnimationEnabled = true;
            SettingsViewModel = settingsViewModel;
            // Onboarding is shown until a Started state message switches the content to the
            // activity list.
            ActiveContentScreen = _threatProtectionOnboarding;
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken token)
        {
            // Only when the feature is already started does activation refresh the lists, start
            // the web activity timer and reopen the disclaimers.
            if (_threatProtectionInitiator.FeatureState == ThreatProtectionState.Started)
            {
                ThreatsList.UpdateHistory();
                ThreatsList.UpdateNowScanning();
                ThreatsList.SetWebActivityUpdateTimer(true);
                ActivateDisclaimer();
            }
            await base.OnActivateAsync(token);
            // Sent on every activation, after the base activation has run.
            _analytics.TabOrScreenShowed(string.Empty, "threat_protection_on_off");
        }

        private void ActivateDisclaimer()
        {
            // Items of other types are left alone; web and file items show their disclaimer again
            // even if the user closed it earlier.
            foreach (var item in ThreatsList.Items)
            {
                if (item is WebActivityViewModel web)
                {
                    web.Disclaimer.Closed = false;
                }
                else if (item is FileActivityViewModel file)
                {
                    file.Disclaimer.Closed = false;
                }
            }
        }

        protected override async Task OnDeactivateAsync(bool close, System.Threading.CancellationToken token)
        {
            // The timer runs only while the tab is active; activation restarts it if the feature
            // is started.
            ThreatsList.SetWebActivityUpdateTimer(false);
            await base.OnDeactivateAsync(close, token);
        }

        public void ThreatProtectionToggleButton()
        {
            if (!ThreatProtectionEnabled.HasValue)
            {
                return;
            }

            // Without the intro flag, the button opens the disclaimer screen instead of toggling;
            // the toggle then comes from the disclaimer's turn-on message.
            if (!_appSettings.Get().ThreatProtectionIntroShowed)
            {
                _ = _eventFacade.PublishOnUIThreadAsync(new ShowDisclaimerScreenMessage());
                return;
            }

            // Started without waiting; the discard keeps the button handler synchronous.
            _ = ToggleThreatProtection();
        }

        public async Task ToggleThreatProtection()
        {
            if (!ThreatProtectionEnabled.HasValue)
            {
                return;
            }

            bool oldState = ThreatProtectionEnabled.Value;
            // Setting null marks the switch as pending, so further toggles return early until a
            // state-changed message sets true or false; this method never sets it back.
            ThreatProtectionEnabled = null;
            if (!oldState)
            {
                // When the antivirus warning is not resolved, protection is stopped rather than
                // started.
                if (!await _antivirusWarningResolver.SuccessfullyResolveAntivirusWarning())
                {
                    await _threatProtectionInitiator.Stop(true);
                    return;
                }

                bool demandsAccepted = await _threatProtectionDemandResolver.UserAcceptedAllDemands();
                // On the disclaimer path, this runs before the intro flag is saved, so accepted
                // demands there always publish the threat protection screen message.
                if (demandsAccepted && !_appSettings.Get().ThreatProtectionIntroShowed)
                {
                    _ = _eventFacade.PublishOnUIThreadAsync(new ShowThreatProtectionScreenMessage());
                }
                if (demandsAccepted)
                {
                    _analytics.ButtonClicked("threat_protection_on_off", "threat_protection_on");
                }
                // Start runs even when demands were not accepted, with that result passed in; only
                // the intro message and the analytics click are skipped.
                await _threatProtectionInitiator.Start(demandsAccepted, true);
            }
            else
            {
                _analytics.ButtonClicked("threat_protection_on_off", "threat_protection_off");
                // The timer stops before Stop is awaited, not when the Disabled message arrives.
                ThreatsList.SetWebActivityUpdateTimer(false);
                await _threatProtectionInitiator.Stop(true);
            }
        }

        public void MoreOptions()
        {
            _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionSettingsModalMessage());
        }

        public Task HandleAsync(ThreatProtectionUpdateFileHistoryMessage message, System.Threading.CancellationToken token)
        {
            // GetValueOrDefault treats null as false, so updates are skipped during transitions,
            // while protection is off and while the tab is inactive.
            if (ThreatProtectionEnabled.GetValueOrDefault() && IsActive)
            {
                ThreatsList.UpdateHistory();
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(ThreatProtectionUpdateFileNowScanningMessage message, System.Threading.CancellationToken token)
        {
            if (ThreatProtectionEnabled.GetValueOrDefault() && IsActive)
            {
                ThreatsList.UpdateNowScanning();
            }

            return Task.CompletedTask;
        }

        public async Task HandleAsync(ThreatProtectionStateChangedMessage message, System.Threading.CancellationToken token)
        {
            switch (message.State)
            {
                case ThreatProtectionState.Started:
                    // Both lists are refreshed first, and the feature state is read again after
                    // these awaits before the timer starts.
                    await ThreatsList.UpdateHistory();
                    await ThreatsList.UpdateNowScanning();
                    if (_threatProtectionInitiator.FeatureState == ThreatProtectionState.Started)
                    {
                        ThreatsList.SetWebActivityUpdateTimer(true);
                    }

                    ChangeActiveContentScreen(ThreatsList);
                    ThreatProtectionEnabled = true;
                    break;
                // Disabled and the transitional states both stop the timer and show onboarding;
                // they differ only in setting false or null. States not listed change nothing.
                case ThreatProtectionState.Disabled:
                    ThreatsList.SetWebActivityUpdateTimer(false);
                    ChangeActiveContentScreen(_threatProtectionOnboarding);
                    ThreatProtectionEnabled = false;
                    break;
                case ThreatProtectionState.Starting:
                case ThreatProtectionState.Stopping:
                    ThreatsList.SetWebActivityUpdateTimer(false);
                    ChangeActiveContentScreen(_threatProtectionOnboarding);
                    ThreatProtectionEnabled = null;
                    break;
            }
        }

        private void ChangeActiveContentScreen(Screen screen)
        {
            // Assigns only when a different screen is given.
            if (ActiveContentScreen != screen)
            {
                ActiveContentScreen = screen;
            }
        }

        public async Task HandleAsync(TurnOnThreatProtectionFromDisclaimerMessage message, System.Threading.CancellationToken cancellationToken)
        {
            _appSettings.Save(l =>
            {
                // The deep-scan choice is saved before toggling, whatever the toggle's outcome.
                l.FilesDeepScanEnabled = message.DeepScan;
            });
            IsAnimationEnabled = true;
            await ToggleThreatProtection();
            // The intro flag is saved only if protection ended up started; otherwise the next
            // button press shows the disclaimer again.
            if (_threatProtectionInitiator.FeatureState == ThreatProtectionState.Started)
            {
                _appSettings.Save(l =>
                {
                    l.ThreatProtectionIntroShowed = true;
                });
            }
        }

        public async Task LearnMore()
        {
            // The URL is fetched from remote configuration on each call and logged with the click
            // before the browser opens it.
            string aboutUrl = await _remoteConfig.GetThreatProtectionAboutUrl();
            _analytics.ButtonClicked("threat_protection_disclaimer", "learn_more", aboutUrl);
            await _browser.Open(aboutUrl);
        }
    }
}
