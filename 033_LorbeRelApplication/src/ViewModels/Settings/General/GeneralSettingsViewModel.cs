/*
 * General settings tab that exposes child view models for update info, language, background
 * process, Meshnet, theme, diagnostics, data consent, logout, app version and card expiration, and
 * owns three toggles. Each toggle is stored in a different place: notifications in
 * IAppSettingsManager, start minimized in IWriteableOptions<AppSettings>, and launch on startup in
 * IAppStartupManager. Activation loads all three through their public setters. On a real change,
 * each setter logs a user-journey event and writes the value back before notifying the view.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.Expiration;
using LorbeRel.Application.ViewModels.Expiration;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options;
using DataConsentSettingsViewModel = LorbeRel.Application.ViewModels.Settings.AnonymousDataControlViewModel;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using static Melranex.UI.Controls.Controls.Icons.IconTypes;
using Melranex.UI.Controls.Controls.Icons;
using Microsoft.Extensions.Options;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class GeneralSettingsViewModel : Screen, ISettingsTab
{
    private readonly IAppStartupManager _appStartupManager;
    private readonly IAppSettingsManager _settings;
    private readonly IWriteableOptions<AppSettings> _options;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<GeneralSettingsViewModel> _logger;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;

    /// <summary>
    /// Local copies of the toggle values; they start false and are refreshed from their stores on
    /// each activation.
    /// </summary>
    private bool _showNotifications;
    private bool _startMinimized;
    private bool _startOnStartup;

    public GeneralSettingsViewModel(
        IAppStartupManager appStartupManager,
        IAppSettingsManager settings,
        IWriteableOptions<AppSettings> options,
        CreditCardExpirationViewModel creditCardExpiration,
        ICreditCardExpirationAlertController alertController,
        UpdateInfoViewModel updateInfo,
        AppLanguageViewModel appLanguage,
        BackgroundProcessViewModel backgroundProcess,
        MeshnetSettingsViewModel meshnetSettings,
        AppThemeViewModel appTheme,
        DiagnosticsViewModel diagnostics,
        DataConsentSettingsViewModel dataConsent,
        LogoutViewModel logoutViewModel,
        AppVersionViewModel appVersion,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<GeneralSettingsViewModel> logger,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker)
    {
        _appStartupManager = appStartupManager;
        _settings = settings;
        _options = options;
        CreditCardExpiration = creditCardExpiration;
        CreditCardExpiration.AnalyticsIdentifier = "settings"; // For Account & general settings screens, the AnalyticsIdentifier is settings
        AlertController = alertController;
        UpdateInfo = updateInfo;
        AppLanguage = appLanguage;
        BackgroundProcess = backgroundProcess;
        MeshnetSettings = meshnetSettings;
        AppTheme = appTheme;
        Diagnostics = diagnostics;
        DataConsent = dataConsent;
        Logout = logoutViewModel;
        AppVersion = appVersion;
        _featureConfig = featureConfig;
        _logger = logger;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;

        // Five children are conducted with this screen; UpdateInfo, Diagnostics, DataConsent,
        // Logout and AppVersion are only exposed for binding.
        CreditCardExpiration.ConductWith(this);
        AppLanguage.ConductWith(this);
        BackgroundProcess.ConductWith(this);
        MeshnetSettings.ConductWith(this);
        AppTheme.ConductWith(this);
    }

    public string UserJourneyEvent => UserJourney.Settings.GeneralSettingsSelected;

    public TranslationKeys Title => TranslationKeys.SideMenuSettingGeneral;

    public IconTypes Icon => Diamond;

    public int Order => 10;

    public string AutomationId => "GeneralSettings";

    public CreditCardExpirationViewModel CreditCardExpiration { get; }

    public ICreditCardExpirationAlertController AlertController { get; }

    public UpdateInfoViewModel UpdateInfo { get; }

    public AppLanguageViewModel AppLanguage { get; }

    public BackgroundProcessViewModel BackgroundProcess { get; }

    public MeshnetSettingsViewModel MeshnetSettings { get; }

    public AppThemeViewModel AppTheme { get; }

    public DataConsentSettingsViewModel DataConsent { get; }

    public DiagnosticsViewModel Diagnostics { get; }

    public LogoutViewModel Logout { get; }

    public AppVersionViewModel AppVersion { get; }

    /// <summary>
    /// Diagnostics shows only while ProblemWindowEnabled is false. Both values are computed on
    /// every read, and this class raises no change notification for them, so a bound view keeps
    /// whatever it last read.
    /// </summary>
    public bool IsDiagnosticsVisible => !_featureConfig.CurrentValue.ProblemWindowEnabled;
    public bool AreMeshnetSettingsVisible => _meshnetAvailabilityChecker.IsFileSharingAvailable();

    public bool ShowNotifications
    {
        get => _showNotifications;
        set
        {
            if (_showNotifications == value)
            {
                return;
            }

            // The field is set before the change handler runs because the handler reads the new
            // value back through the property.
            _showNotifications = value;
            OnShowNotificationsChanged();
            NotifyOfPropertyChange();
        }
    }

    public bool StartMinimized
    {
        get => _startMinimized;
        set
        {
            if (_startMinimized == value)
            {
                return;
            }

            _startMinimized = value;
            OnStartMinimizedChanged();
            NotifyOfPropertyChange();
        }
    }

    public bool StartOnStartup
    {
        get => _startOnStartup;
        set
        {
            if (_startOnStartup == value)
            {
                return;
            }

            _startOnStartup = value;
            OnStartOnStartupChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Loading goes through the setters, so a stored value that differs from the field also
        // runs the change handler. Example: on first activation with notifications stored as true,
        // the field is false, so the setter logs ShowNotificationsToggledOn and saves true again.
        // A stored false leaves the field unchanged and does nothing.
        ShowNotifications = _settings.Get().ShowNotifications;
        StartMinimized = _options.CurrentValue.StartMinimized;
        // Launch on startup is queried from the startup manager each time, not from saved
        // settings.
        StartOnStartup = _appStartupManager.IsAutoStartEnabled();

        return base.OnActivateAsync(cancellationToken);
    }

    private void OnStartOnStartupChanged()
    {
        _logger.LogUserJourneyEvent(StartOnStartup
            ? UserJourney.Settings.LaunchOnStartupToggledOn
            : UserJourney.Settings.LaunchOnStartupToggledOff);

        // Passes the new value to the startup manager, the same source OnActivateAsync reads it
        // from.
        _appStartupManager.SetAutoStart(StartOnStartup);
    }

    private void OnStartMinimizedChanged()
    {
        _logger.LogUserJourneyEvent(StartMinimized
            ? UserJourney.Settings.StartMinimizedToggledOn
            : UserJourney.Settings.StartMinimizedToggledOff);

        // Written through the writeable options, which OnActivateAsync reads back via
        // CurrentValue.
        _options.Set(s => s.StartMinimized, StartMinimized);
    }

    private void OnShowNotificationsChanged()
    {
        _logger.LogUserJourneyEvent(ShowNotifications
            ? UserJourney.Settings.ShowNotificationsToggledOn
            : UserJourney.Settings.ShowNotificationsToggledOff);

        // Saved through the settings manager, which OnActivateAsync reads back via Get.
        _settings.Save(s => s.ShowNotifications = ShowNotifications);
    }

    /// <summary>
    /// Same format as the other tabs: the title key's GetEnumValue result followed by a period.
    /// </summary>
    public override string ToString() => $"{Title.GetEnumValue()}.";
}
