/*
 * Backs the settings screen, where each bound property reads a preference and, in its setter,
 * writes the new value, passes on side effects and raises the change notice itself. Preferences
 * are saved through the settings manager, except autostart, which goes to the startup manager.
 * Language choice runs through SelectedLanguage, whose setter applies the language, and the view
 * model registers to re-announce Title when the language changes. UserViewModel is a separate
 * read-only projection of a User into display strings and a user category.
 */
using DiagnosticsViewModel = LorbeRel.Application.ViewModels.Settings.DiagnosticsViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Settings
{
    [SettingsPage(SettingType.Settings)]
    public sealed partial class SettingsViewModel : Screen, ISettingsBreadcrumb, IAnalyticsReportable
    {
        private readonly IBackgroundProcessManager _backgroundProcessManager;
        private readonly IAppStartupManager _appStartupManager;
        private readonly IAppSettingsManager _settings;
        private readonly string _appVersion;
        private readonly IEventFacade _eventFacade;
        private readonly ILocalizationManager _localizationManager;
        private readonly ILifeCycleManager _lifeCycleManager;
        private readonly ITranslationProvider _translationProvider;
        private readonly IVpnConnection _vpnConnection;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        /// <summary>
        /// Set to true only after the constructor's first SelectedLanguage assignment, so it is
        /// still false while that assignment runs.
        /// </summary>
        private bool _postInit;
        private LanguageEnumListEntry? _selectedLanguage;
        private UpdateState _updateState;
        private UpdateNotificationSource _updateSource;

        public IBreadcrumb ParentCrumb { get ; set ; }

        public ObservableCollection<LanguageEnumListEntry> Languages { get; set; }

        public SettingsViewModel(
            ITranslationProvider translationProvider,
            IAppSettingsManager settings,
            ILocalizationManager localizationManager,
            ILifeCycleManager lifeCycleManager,
            AppThemeViewModel appTheme,
            IAppStartupManager appStartupManager,
            DiagnosticsViewModel diagnostics,
            AnonymousDataControlViewModel userData,
            IBackgroundProcessManager backgroundProcessManager,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IMessageBoxesHandler messageBoxesHandler,
            IEventFacade eventFacade)
        {
            _appStartupManager = appStartupManager;
            _settings = settings;
            AppTheme = appTheme;
            Diagnostics = diagnostics;
            UserData = userData;
            _backgroundProcessManager = backgroundProcessManager;
            _vpnConnection = vpnConnection;
            _uiVpnConnection = uiVpnConnection;
            _messageBoxesHandler = messageBoxesHandler;
            _eventFacade = eventFacade;
            AppTheme.ConductWith(this);
            _localizationManager = localizationManager;
            _lifeCycleManager = lifeCycleManager;
            _translationProvider = translationProvider;
            _appVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString() ?? string.Empty;
            
            // Holds one entry for each LocalizationLanguage value, each wrapping the translation
            // provider to produce its label.
            Languages = new ObservableCollection<LanguageEnumListEntry>(Enum
                .GetValues(typeof(LocalizationLanguage))
                .Cast<LocalizationLanguage>()
                .Select(l => new LanguageEnumListEntry(l, translationProvider))
                .ToList());
            // Assigning through the property runs the full setter during construction. If the
            // current language has no matching entry this is null, so SetLanguage is skipped but
            // HandleLanguageChange still runs.
            SelectedLanguage = Languages.FirstOrDefault(l => l.LocalizationLanguage == _localizationManager.GetCurrentLanguage());
            DisplayName = TranslationKeys.Settings.GetValue();
            _postInit = true;
            UpdateState = UpdateState.UpToDate;
            
            // Title has no backing field, so this re-raises its change notice after a language
            // switch and the bound view reads the newly translated text.
            _translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(nameof(Title)));
        }

        public LanguageEnumListEntry? SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                // Stores the value and raises the change notice first, then applies the language;
                // a null value still reaches HandleLanguageChange.
                Set(ref _selectedLanguage, value);
                if (value != null)
                {
                    _localizationManager.SetLanguage(value.LocalizationLanguage);
                }
                
                HandleLanguageChange();
            }
        }

        public string Title
        {
            get => TranslationKeys.Settings.GetValue();
            set { }
        }

        public UpdateState UpdateState
        {
            get => _updateState;
            set => Set(ref _updateState, value);
        }

        public bool ShowAppRestart => _localizationManager.RestartRequired;

        public AppThemeViewModel AppTheme { get; }
        public AnonymousDataControlViewModel UserData { get; }
        public DiagnosticsViewModel Diagnostics { get; }
        /// <summary>
        /// The translated format text gets the version string captured at construction, which is
        /// empty when the assembly has no version.
        /// </summary>
        public string LorbeRelVersionText => TranslationKeys.AppVersion.GetValue(_appVersion);

        public bool ShowNotifications
        {
            get => _settings.Get().ShowNotifications;
            set
            {
                // Saves through the settings manager first, then publishes the change event. The
                // notice comes last because the getter reads the saved settings, so the view sees
                // the stored value.
                _settings.Save(s => s.ShowNotifications = value);
                _eventFacade.Publish(new GeneralSettingsChanged(
                    property: "536xjqf354",
                    value: value));
                NotifyOfPropertyChange(nameof(ShowNotifications));
            }
        }

        public bool AllowBackgroundProcesses
        {
            get => _settings.Get().AllowBackgroundProcesses;
            set
            {
                // Unlike the other toggles this publishes no GeneralSettingsChanged event; it
                // informs the background process manager instead, passing no cancellation.
                _settings.Save(s => s.AllowBackgroundProcesses = value);
                _backgroundProcessManager.OnAllowBackgroundProcessesChanged(value, CancellationToken.None);
                NotifyOfPropertyChange(nameof(AllowBackgroundProcesses));
            }
        }

        public bool StartMinimized
        {
            get => _settings.Get().StartMinimized;
            set
            {
                _settings.Save(s => s.StartMinimized = value);
                _eventFacade.Publish(new GeneralSettingsChanged(
                    property: "773wlwd980",
                    value: value));
                NotifyOfPropertyChange(nameof(StartMinimized));
            }
        }

        public bool StartOnStartup
        {
            // Reads autostart state from the startup manager, not from saved settings, so the box
            // shows whatever that manager reports at read time.
            get => _appStartupManager.IsAutoStartEnabled();
            set
            {
                _appStartupManager.SetAutoStart(value);
                _eventFacade.Publish(new GeneralSettingsChanged(
                    property: "520cqiv407",
                    value: value));
                NotifyOfPropertyChange(nameof(StartOnStartup));
            }
        }

        public string AnalyticsItemName => "settings_tab";

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Makes the view read AllowBackgroundProcesses from the saved settings each time the
            // screen is activated.
            NotifyOfPropertyChange(() => AllowBackgroundProcesses);
            await Task.CompletedTask;
        }
    }
    
    public class UserViewModel : PropertyChangedBase
    {
        public UserViewModel(User user)
        {
            Username = user.Name;
            // Dates are formatted with ToShortDateString, so the text follows the current culture;
            // a missing registration date becomes an empty string.
            RegisterDate = user.RegistrationDate?.ToShortDateString() ?? string.Empty;
            // Shows the latest expiration date across all subscriptions. With no subscriptions, or
            // only null expiration dates, Max yields null and the text is empty.
            ValidDate = user.Subscriptions.Max(c => c.ExpirationDate)?.ToShortDateString() ?? string.Empty;
            UserType = GetUserType(user);
        }

        public string Username { get; }

        public string RegisterDate { get; }

        public string ValidDate { get; }

        public UserTypes UserType { get; }

        private UserTypes GetUserType(User user)
        {
            // Order matters: a user with a not-yet-activated VPN subscription is New whatever
            // other subscriptions they hold. Only after that does the lack of any active
            // subscription mark them Expired, and all remaining users are Active.
            if (user.IsNotYetActivatedVpnSubscription())
            {
                return UserTypes.New;
            }

            if (!user.HasAnyActiveSubscription())
            {
                return UserTypes.Expired;
            }

            return UserTypes.Active;
        }
    }
}
