/*
 * Drives the one-screen express onboarding where the user toggles autoconnect, kill switch, quick
 * connect, dark mode and threat protection. It tracks the current theme from ThemeChangedMessage
 * so the view can restyle. On Next it closes itself and publishes the chosen features as one
 * ExpressOnboardingCompleted event. It then marks onboarding done in the app settings and asks for
 * the finished popup. The privacy policy and terms links are read from remote config on each
 * click.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.OnboardingSetup;
using LorbeRel.Application.Core.Services.OnboardingSetup.Features;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Onboarding
{
    public class ExpressOnboardingViewModel : Screen, IHandle<ThemeChangedMessage>
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IBrowser _browser;
        private readonly IEventFacade _eventFacade;
        private readonly ExpressOnboardingFinishedViewModel _expressOnboardingFinishedViewModel;
        private readonly IRemoteConfigSettingsManager _settingsManager;
        /// <summary>
        /// Starts at the enum default until the first ThemeChangedMessage arrives; nothing in this
        /// class sets it from settings.
        /// </summary>
        private AppTheme _currentTheme;
        private DarkModeOnboardingFeature _darkModeOnboardingFeature;
        private KillSwitchOnboardingFeature _killSwitchOnboardingFeature;
        private QuickConnectOnboardingFeature _quickConnectOnboardingFeature;
        private ThreatProtectionOnboardingFeature _threatProtectionOnboardingFeature;

        public ExpressOnboardingViewModel(IRemoteConfigSettingsManager settingsManager,
                                          IEventFacade eventFacade,
                                          ExpressOnboardingFinishedViewModel expressOnboardingFinishedViewModel,
                                          IBrowser browser,
                                          IAppSettingsManager appSettingsManager,
                                          QuickConnectOnboardingFeature quickConnectOnboardingFeature,
                                          KillSwitchOnboardingFeature killSwitchOnboardingFeature,
                                          ThreatProtectionOnboardingFeature threatProtectionOnboardingFeature,
                                          DarkModeOnboardingFeature darkModeOnboardingFeature,
                                          AutoconnectOnboardingFeatureViewModel autoconnectOnboardingFeatureViewModel)
        {
            _settingsManager = settingsManager;
            _appSettingsManager = appSettingsManager;
            _quickConnectOnboardingFeature = quickConnectOnboardingFeature;
            _killSwitchOnboardingFeature = killSwitchOnboardingFeature;
            _threatProtectionOnboardingFeature = threatProtectionOnboardingFeature;
            _darkModeOnboardingFeature = darkModeOnboardingFeature;
            // Kept as a view model rather than a plain feature; its AutoConnect member is what
            // goes into the completed feature list.
            AutoConnectOnboardingFeature = autoconnectOnboardingFeatureViewModel;
            _eventFacade = eventFacade;
            _expressOnboardingFinishedViewModel = expressOnboardingFinishedViewModel;
            _browser = browser;
        }

        public AutoconnectOnboardingFeatureViewModel AutoConnectOnboardingFeature { get; }

        public AppTheme CurrentTheme
        {
            get { return _currentTheme; }
            // Set raises a property change only when the value actually differs.
            set { Set(ref _currentTheme, value); }
        }

        public QuickConnectOnboardingFeature QuickConnect
        {
            get { return _quickConnectOnboardingFeature; }
            set { Set(ref _quickConnectOnboardingFeature, value); }
        }

        public KillSwitchOnboardingFeature KillSwitch
        {
            get { return _killSwitchOnboardingFeature; }
            set { Set(ref _killSwitchOnboardingFeature, value); }
        }

        public ThreatProtectionOnboardingFeature ThreatProtection
        {
            get { return _threatProtectionOnboardingFeature; }
            set { Set(ref _threatProtectionOnboardingFeature, value); }
        }

        public DarkModeOnboardingFeature DarkMode
        {
            get { return _darkModeOnboardingFeature; }
            set { Set(ref _darkModeOnboardingFeature, value); }
        }

        /// <summary>
        /// Completes at once, since the theme switch is just a property change that the view picks
        /// up through binding.
        /// </summary>
        public Task HandleAsync(ThemeChangedMessage message, CancellationToken cancellationToken)
        {
            CurrentTheme = message.Theme;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The order matters: the screen closes first, then the completion event carries the
        /// feature states, then the completion flag is saved, and only then is the finished popup
        /// requested.
        /// </summary>
        public async Task Next()
        {
            await TryCloseAsync();
            // GetFeatures builds the list here, so the event carries the feature objects as the
            // user left them.
            await _eventFacade.PublishOnUIThreadAsync(new ExpressOnboardingCompleted(GetFeatures()));
            // Saving this flag is what marks onboarding as done in the app settings.
            _appSettingsManager.Save(settings => settings.OnboardingCompleted = true);
            // The true argument is passed as shown; its meaning belongs to the popup message.
            await _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_expressOnboardingFinishedViewModel, true));
        }

        public async Task PrivacyPolicy()
        {
            // The URL is fetched on each click rather than cached, so a remote config change
            // applies without reopening onboarding.
            var privacyPolicyUrl = await _settingsManager.GetThreatProtectionPrivacyPolicyUrl();
            await _browser.Open(privacyPolicyUrl);
        }

        public async Task TermsOfService()
        {
            var termsOfServiceUrl = await _settingsManager.GetThreatProtectionTermsOfServiceUrl();
            await _browser.Open(termsOfServiceUrl);
        }

        /// <summary>
        /// Builds a new list on every call in a fixed order: autoconnect, kill switch, quick
        /// connect, dark mode, threat protection. It reads the backing fields, so objects replaced
        /// through the property setters are the ones listed.
        /// </summary>
        private IEnumerable<IOnboardingFeature> GetFeatures()
        {
            return new List<IOnboardingFeature>
            {
                AutoConnectOnboardingFeature.AutoConnect,
                _killSwitchOnboardingFeature,
                _quickConnectOnboardingFeature,
                _darkModeOnboardingFeature,
                _threatProtectionOnboardingFeature
            };
        }
    }
}
