/*
 * Backs the general settings screen. OnActivateAsync reads stored settings, the writeable options,
 * the auto-start state and feature flags into bindable properties. Each setter raises
 * PropertyChanged only when the value really changes, and the view model's own OnPropertyChanged
 * routes those changes to per-setting handlers that publish interaction events and persist the new
 * value. The language list is filled before the current language is selected, because selection
 * searches that list. Two async commands handle the more involved actions: picking a new downloads
 * folder, and toggling the multi-user restriction, which may ask for confirmation first. Two
 * incoming notifications update flags without going through the user-facing paths.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Win32;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options;
using BrareVan.DalroFen.Utilities;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General.Languages;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;

namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// Conducted as a Caliburn.Micro Screen. Besides the bound properties, it receives
/// CloseServiceFailureScreen and FileSharingEnabledChanged notifications through the two Handle
/// methods below.
/// </summary>
[SettingsScreen(SettingType.GENERAL)]
public sealed class SettingsViewModel
    : Screen,
        ISettingsBreadcrumb,
#pragma warning disable SA1010 // Opening square brackets should be spaced correctly
        IUiEventHandler<CloseServiceFailureScreen>,
#pragma warning restore SA1010 // Opening square brackets should be spaced correctly
        IEventHandler<FileSharingEnabledChanged>
{
    private IBreadcrumb? _parentCrumb;
    private readonly IBackgroundProcessManager _backgroundProcessManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IAppStartupManager _appStartupManager;
    /// <summary>
    /// Most persisted flags are read with Get() and written with Save(); StartMinimized instead
    /// lives in _options, so the two stores must not be mixed up when adding a setting.
    /// </summary>
    private readonly IAppSettingsManager _settings;
    private readonly IWriteableOptions<AppSettings> _options;
    /// <summary>
    /// Computed once in the constructor and only read by LorbeRelVersionText.
    /// </summary>
    private readonly string _appVersion;
    private readonly IEventFacade _eventFacade;
    private readonly ILocalizationManager _localizationManager;
    private readonly ICommandFactory _commandFactory;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private readonly IMeshnetSettingsManager _meshnetSettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetService _meshnetService;
    private readonly ILogger<SettingsViewModel> _logger;
    private bool _postInit;
    private LanguageEnumListEntry? _selectedLanguage;
    private UpdateState _updateState;
    private bool _showNotifications;
    private bool _allowBackgroundProcesses;
    private bool _startMinimized;
    private bool _startOnStartup;
    private bool _isMeshnetFileSharingEnabled;
    private bool _isMeshnetWindowsContextMenuEnabled;
    /// <summary>
    /// Nullable on purpose: null means a toggle is in progress, and ToggleMeshnetWindowsMultiUser
    /// ignores presses while it is null.
    /// </summary>
    private bool? _isMeshnetWindowsMultiUserTurnOffEnabled;
    private bool _isMeshnetWindowsMultiUserFcEnabled;
    private string? _currentMeshnetDownloadsLocation;
    private bool _changeMeshnetDownloadLocationEnabled;
    private IAsyncRelayCommand? _changeMeshnetDownloadsLocationCommand;

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    public SettingsViewModel(
        ITranslationProvider translationProvider,
        IAppSettingsManager settings,
        IWriteableOptions<AppSettings> options,
        ILocalizationManager localizationManager,
        AppThemeViewModel appTheme,
        IAppStartupManager appStartupManager,
        DiagnosticsViewModel diagnostics,
        AnonymousDataControlViewModel userData,
        IBackgroundProcessManager backgroundProcessManager,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        ISharedFeatureConfig sharedFeatureConfig,
        IMeshnetSettingsManager meshnetSettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetService meshnetService,
        ILogger<SettingsViewModel> logger
    )
    {
        _translationProvider = translationProvider;
        _appStartupManager = appStartupManager;
        _settings = settings;
        _options = options;
        AppTheme = appTheme;
        Diagnostics = diagnostics;
        UserData = userData;
        _backgroundProcessManager = backgroundProcessManager;
        _eventFacade = eventFacade;
        _commandFactory = commandFactory;
        _sharedFeatureConfig = sharedFeatureConfig;
        _meshnetSettingsManager = meshnetSettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetService = meshnetService;
        _logger = logger;
        _appVersion = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version?.ToString() ?? string.Empty;

        // Makes this screen the conductor of the theme child view model, so it takes part in this
        // screen's lifecycle.
        AppTheme.ConductWith(this);

        _localizationManager = localizationManager;

        _postInit = true;
        UpdateState = UpdateState.UpToDate;

        // Subscribed after the constructor's own assignments, so only later property changes reach
        // the save and publish handlers.
        PropertyChanged += OnPropertyChanged;
        // Task.Run moves the toggle work onto the thread pool. Because the token is also passed to
        // Task.Run, a cancellation that arrives before the work starts stops it from running at
        // all.
        ToggleWindowsMultiUserValueCommand = _commandFactory.Create(
            nameof(ToggleWindowsMultiUserValueCommand),
            async ct => await Task.Run(async () => await ToggleMeshnetWindowsMultiUser(ct), ct)
        );
    }

    /// <summary>
    /// Filled by FillLanguages on each activation; SelectedLanguage must be one of these entries
    /// for the lookup in SetSelectedLanguage to match.
    /// </summary>
    public BindableCollection<LanguageEnumListEntry> Languages { get; } = [];

    public LanguageEnumListEntry? SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            if (Equals(_selectedLanguage, value))
            {
                return;
            }

            _selectedLanguage = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The getter always returns the translated text for the current culture. HandleLanguageChange
    /// raises the change notification by name so bindings read it again after a language switch.
    /// </summary>
    public string Title
    {
        get => TranslationKeys.ViewModel_Settingsv3_Title.GetValue();
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    public UpdateState UpdateState
    {
        get => _updateState;
        set
        {
            if (_updateState == value)
            {
                return;
            }

            _updateState = value;
            NotifyOfPropertyChange();
        }
    }

    public AppThemeViewModel AppTheme { get; }

    public AnonymousDataControlViewModel UserData { get; }

    public DiagnosticsViewModel Diagnostics { get; }

    /// <summary>
    /// Formatted on each read, so it follows the active language as well as the version.
    /// </summary>
    public string LorbeRelVersionText => TranslationKeys.ViewModel_Settingsv3_VersionTextFormat.GetValue(_appVersion);

    public bool ShowNotifications
    {
        get => _showNotifications;
        set
        {
            if (_showNotifications == value)
            {
                return;
            }

            _showNotifications = value;
            NotifyOfPropertyChange();
        }
    }

    public bool AllowBackgroundProcesses
    {
        get => _allowBackgroundProcesses;
        set
        {
            if (_allowBackgroundProcesses == value)
            {
                return;
            }

            _allowBackgroundProcesses = value;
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
            NotifyOfPropertyChange();
        }
    }

    public bool IsMeshnetFileSharingEnabled // only synchronizes current state on this screen, no DB change
    {
        get => _isMeshnetFileSharingEnabled;
        set
        {
            if (_isMeshnetFileSharingEnabled == value)
            {
                return;
            }

            _isMeshnetFileSharingEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsMeshnetWindowsContextMenuEnabled
    {
        get => _isMeshnetWindowsContextMenuEnabled;
        set
        {
            if (_isMeshnetWindowsContextMenuEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsContextMenuEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Its private setter means only the toggle command and activation can change it. The view sees
    /// null as the in-between state while a toggle runs.
    /// </summary>
    public bool? IsMeshnetWindowsMultiUserTurnOffEnabled
    {
        get => _isMeshnetWindowsMultiUserTurnOffEnabled;
        private set
        {
            if (_isMeshnetWindowsMultiUserTurnOffEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserTurnOffEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Loaded from the feature config on activation; OnPropertyChanged has no case for it, so
    /// changing it saves nothing.
    /// </summary>
    public bool IsMeshnetWindowsMultiUserFcEnabled
    {
        get => _isMeshnetWindowsMultiUserFcEnabled;
        set
        {
            if (_isMeshnetWindowsMultiUserFcEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserFcEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public string? CurrentMeshnetDownloadsLocation
    {
        get => _currentMeshnetDownloadsLocation;
        set
        {
            if (string.Equals(_currentMeshnetDownloadsLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentMeshnetDownloadsLocation = value;
            NotifyOfPropertyChange();
        }
    }

    public string AnalyticsItemName => "settings_tab";

    public bool ChangeMeshnetDownloadLocationEnabled
    {
        get => _changeMeshnetDownloadLocationEnabled;
        set
        {
            if (_changeMeshnetDownloadLocationEnabled == value)
            {
                return;
            }

            _changeMeshnetDownloadLocationEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand? ChangeMeshnetDownloadsLocationCommand
    {
        get => _changeMeshnetDownloadsLocationCommand;
        set
        {
            if (Equals(_changeMeshnetDownloadsLocationCommand, value))
            {
                return;
            }

            _changeMeshnetDownloadsLocationCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleWindowsMultiUserValueCommand { get; }

    /// <summary>
    /// Takes the flag from the notification. If the value differs, the change goes through the same
    /// save and background-process path as a user toggle.
    /// </summary>
    public Task Handle(CloseServiceFailureScreen notification, CancellationToken cancellationToken)
    {
        AllowBackgroundProcesses = notification.AllowBackgroundProcesses;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors the notification into the UI only; OnPropertyChanged has no case for this property.
    /// </summary>
    public Task Handle(FileSharingEnabledChanged notification, CancellationToken ct)
    {
        IsMeshnetFileSharingEnabled = notification.IsEnabled;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Assigning each loaded value goes through the setters. A value equal to the current field
    /// raises nothing, while a different one reaches OnPropertyChanged and its save-and-publish
    /// handler, just as a user toggle would.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        ShowNotifications = _settings.Get().ShowNotifications;
        AllowBackgroundProcesses = _settings.Get().AllowBackgroundProcesses;
        StartMinimized = _options.CurrentValue.StartMinimized;
        StartOnStartup = _appStartupManager.IsAutoStartEnabled();
        IsMeshnetWindowsContextMenuEnabled = _settings.Get().IsMeshnetWindowsContextMenuEnabled;
        IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
        // A null or empty stored location shows the full path of the default downloads folder
        // instead; the stored value itself is left as it is.
        CurrentMeshnetDownloadsLocation = string.IsNullOrEmpty(_settings.Get().CurrentMeshnetDownloadsLocation)
            ? Path.GetFullPath(KnownFolders.DefaultDownloadsFolder)
            : _settings.Get().CurrentMeshnetDownloadsLocation;
        ChangeMeshnetDownloadLocationEnabled = await _sharedFeatureConfig.FileSharingChangeDownloadsLocationEnabled(ct);
        IsMeshnetWindowsMultiUserFcEnabled = await _sharedFeatureConfig.MeshnetMultiUserPreventionEnabled(ct);
        // A new command instance is built on each activation. It is never equal to the previous
        // one, so the view is always told to rebind.
        ChangeMeshnetDownloadsLocationCommand = _commandFactory.Create(
            nameof(ChangeMeshnetDownloadsLocationCommand),
            ChangeMeshnetDownloadsLocationAndSendAnalytics
        );
        // Must run before SetSelectedLanguage, which searches Languages for the current language.
        await FillLanguages();
        await SetSelectedLanguage();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task SetSelectedLanguage()
    {
        // FirstOrDefault yields null when the current language is not in the list. That clears the
        // selection, which then skips SetLanguage in SelectedLanguageChanged.
        var currentLanguage = await _localizationManager.GetCurrentLanguage();
        SelectedLanguage = Languages.FirstOrDefault(l => l.LocalizationLanguage == currentLanguage);
    }

    private void HandleLanguageChange()
    {
        if (_postInit)
        {
            // Prefers the culture set on the translation resources and falls back to the current
            // UI culture. For example, "de-DE" publishes LocalizationCulture "de-DE" and
            // LanguageCode "de".
            var culture = global::LorbeRel.Resources.Properties.Translations.Culture ?? System.Globalization.CultureInfo.CurrentUICulture;
            _eventFacade.Publish(new LocalizationLanguageChanged
            {
                LocalizationCulture = culture.Name,
                LanguageCode = culture.TwoLetterISOLanguageName
            }).SafeIgnore();
        }

        NotifyOfPropertyChange(nameof(Title));
    }

    private void HandleUIEvent(LocalizationLanguage localizationLanguage)
    {
        // Interaction events are published only when UserInteractionChecker.IsUiClick returns true
        // for this key. When the selection is set by code, SetLanguage still runs, but no
        // per-language event is sent.
        if (!UserInteractionChecker.IsUiClick("SetSelectedLanguage"))
        {
            return;
        }

        switch (localizationLanguage)
        {
            case LocalizationLanguage.ENGLISH:
                _eventFacade.Publish(new LanguageEnglishSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.GERMAN:
                _eventFacade.Publish(new LanguageGermanSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.SPANISH:
                _eventFacade.Publish(new LanguageSpanishSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.FRENCH:
                _eventFacade.Publish(new LanguageFrenchSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.ITALIAN:
                _eventFacade.Publish(new LanguageItalianSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.KOREAN:
                _eventFacade.Publish(new LanguageKoreanSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.JAPANESE:
                _eventFacade.Publish(new LanguageJapaneseSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.CHINESE:
                _eventFacade.Publish(new LanguageChineseSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.TAIWANESE:
                _eventFacade.Publish(new LanguageTaiwaneseSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.DUTCH:
                _eventFacade.Publish(new LanguageDutchSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.POLISH:
                _eventFacade.Publish(new LanguagePolishSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.PORTUGUESE_BRAZILIAN:
                _eventFacade.Publish(new LanguagePortugueseBrazilianSelected()).SafeIgnore();
                break;
            case LocalizationLanguage.SWEDISH:
                _eventFacade.Publish(new LanguageSwedishSelected()).SafeIgnore();
                break;
            // Languages without a matching event publish nothing here. The language is still
            // applied by the caller.
            default:
                break;
        }
    }

    private async Task FillLanguages()
    {
        LocalizationLanguage[] availableLanguages = await _localizationManager.GetAvailableLanguages();
        // Builds one entry per available language, each using the translation provider for its
        // display, and hands them to Languages.Update in the order they were returned.
        Languages.Update(availableLanguages.Select(l => new LanguageEnumListEntry(l, _translationProvider)));
    }

    /// <summary>
    /// The central dispatcher for persisted settings. Only these six property names have side
    /// effects; the downloads location and the multi-user flag are saved by their commands instead.
    /// </summary>
    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IsMeshnetWindowsContextMenuEnabled):
                // The handler is async and is not awaited here; its task goes to SafeIgnore.
                IsMeshnetWindowsContextMenuEnabledChanged().SafeIgnore();
                break;
            case nameof(SelectedLanguage):
                SelectedLanguageChanged();
                break;
            case nameof(ShowNotifications):
                ShowNotificationsChanged();
                break;
            case nameof(AllowBackgroundProcesses):
                AllowBackgroundProcessesChanged();
                break;
            case nameof(StartMinimized):
                StartMinimizedChanged();
                break;
            case nameof(StartOnStartup):
                StartOnStartupChanged();
                break;
        }
    }

    private void StartOnStartupChanged()
    {
        // The event matching the new state is published first, then the system auto-start entry is
        // updated to that same value.
        if (StartOnStartup)
        {
            _eventFacade.Publish(new LaunchOnStartupToggledOn()).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new LaunchOnStartupToggledOff()).SafeIgnore();
        }

        _appStartupManager.SetAutoStart(StartOnStartup);
    }

    private void StartMinimizedChanged()
    {
        if (StartMinimized)
        {
            _eventFacade.Publish(new StartMinimizedToggledOn()).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new StartMinimizedToggledOff()).SafeIgnore();
        }

        // Written through the writeable options rather than the settings manager, matching where
        // OnActivateAsync reads it from.
        _options.Set(s => s.StartMinimized, StartMinimized);
    }

    private void AllowBackgroundProcessesChanged()
    {
        if (AllowBackgroundProcesses)
        {
            _eventFacade.Publish(new AllowBackgroundProcessesToggledOn()).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new AllowBackgroundProcessesToggledOff()).SafeIgnore();
        }

        // Saved first, then the background process manager is told about the new value. It gets
        // CancellationToken.None, so nothing on this screen can cancel that call.
        _settings.Save(s => s.AllowBackgroundProcesses = AllowBackgroundProcesses);
        _backgroundProcessManager.OnAllowBackgroundProcessesChanged(AllowBackgroundProcesses, CancellationToken.None);
    }

    private void ShowNotificationsChanged()
    {
        if (ShowNotifications)
        {
            _eventFacade.Publish(new ShowNotificationsToggledOn()).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new ShowNotificationsToggledOff()).SafeIgnore();
        }

        _settings.Save(s => s.ShowNotifications = ShowNotifications);
    }

    private void SelectedLanguageChanged()
    {
        // A cleared selection applies no language and sends no event, but the language-change
        // notification and title refresh below still happen.
        if (SelectedLanguage is not null)
        {
            _localizationManager.SetLanguage(SelectedLanguage.LocalizationLanguage);
            HandleUIEvent(SelectedLanguage.LocalizationLanguage);
        }

        HandleLanguageChange();
    }

    private async Task IsMeshnetWindowsContextMenuEnabledChanged()
    {
        // Logs the user-journey event, saves the flag, waits for the change notice to be
        // published, and only then queues the analytics switch event.
        _logger.LogUserJourneyEvent(nameof(MeshnetSettingsFileSharingContextToggleClicked));

        _settings.Save(s => s.IsMeshnetWindowsContextMenuEnabled = IsMeshnetWindowsContextMenuEnabled);

        await _eventFacade.PublishAsync(new MeshnetWindowsContextMenuEnabledChanged(IsMeshnetWindowsContextMenuEnabled));
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.SWITCH, "file_sharing_context_menu", "general_settings", IsMeshnetWindowsContextMenuEnabled));
    }

    private async Task ToggleMeshnetWindowsMultiUser(CancellationToken ct)
    {
        // Null means a previous toggle has not finished, so a second press does nothing.
        if (IsMeshnetWindowsMultiUserTurnOffEnabled == null)
        {
            return;
        }

        // The toggle flips the current value: false means the restriction is being turned on
        // (isEnabling true), and true means it is being turned off.
        bool isEnabling = IsMeshnetWindowsMultiUserTurnOffEnabled == false;
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.SWITCH, "multi_user_os_meshnet", "general_settings", isEnabling ? "on" : "off"), ct);

        // Cleared before any awaits, so the view shows the in-between state and further presses
        // are ignored until a final value is set.
        IsMeshnetWindowsMultiUserTurnOffEnabled = null;
        // The confirmation dialog is shown only when the restriction is being turned on, the private
        // device network is on and several operating system users are active; otherwise the new
        // value is saved with no prompt.
        if (isEnabling && (_settings.Get().IsMeshnetEnabled) && (await _meshnetSettingsManager.IsMultiOsUsersActive()))
        {
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(UIAnalyticItemType.DIALOG_SHOWN, "meshnet_multi_user_setting_change"), ct);
            bool userChoice = await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.ViewModel_Settingsv3_WinUsersDisconnectFromMeshnetTitle.GetValue(),
                TranslationKeys.ViewModel_Settingsv3_WinUsersDisconnectFromMeshnetMessage.GetValue(),
                TranslationKeys.Word_Yes.GetValue(), TranslationKeys.Word_No.GetValue());

            // Declining restores the stored value from settings and leaves both the setting and
            // the mesh connection unchanged.
            if (!userChoice)
            {
                IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
                _eventFacade.PublishAndForget(
                    new AnalyticsEvent(UIAnalyticItemType.BUTTON_CLICK, "cancel", "meshnet_multi_user_setting_change"), ct);
                return;
            }

            _eventFacade.PublishAndForget(
                new AnalyticsEvent(UIAnalyticItemType.BUTTON_CLICK, "continue", "meshnet_multi_user_setting_change"), ct);
            // Accepting turns the mesh off before the restriction is saved. The returned task is
            // not awaited, so the save below does not wait for it.
            _meshnetService.DisableMesh("User disabled meshnet access to multi windows users").SafeIgnore();
        }

        // Reached when there is no dialog or after "Yes". The new value is saved through the mesh
        // settings manager, then shown. For example, pressing while the value is true saves false
        // with no prompt.
        _meshnetSettingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(isEnabling);
        IsMeshnetWindowsMultiUserTurnOffEnabled = isEnabling;
    }

    /// <summary>
    /// Runs synchronously and returns a completed task, because the folder dialog is modal.
    /// </summary>
    private Task ChangeMeshnetDownloadsLocationAndSendAnalytics(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.BUTTON_CLICK, "change_meshnet_downloads_location", "general_settings"), ct);

        OpenFolderDialog dialog = new OpenFolderDialog();
        var dialogResult = dialog.ShowDialog();
        var dialogFolderName = dialog.FolderName;

        // ShowDialog returns a nullable bool, so both cancel (false) and null end here, as does an
        // empty folder name. Nothing is saved in those cases.
        if (dialogResult != true || string.IsNullOrEmpty(dialogFolderName))
        {
            return Task.CompletedTask;
        }

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.BUTTON_CLICK, "save_new_meshnet_downloads_location", "general_settings"), ct);

        // Normalized once, and the same full path is saved, shown and assigned to
        // KnownFolders.DownloadsFolder, so all three agree.
        string newPath = Path.GetFullPath(dialogFolderName);
        _settings.Save(s => s.CurrentMeshnetDownloadsLocation = newPath);
        CurrentMeshnetDownloadsLocation = newPath;
        KnownFolders.DownloadsFolder = newPath;

        // Published last, so receivers see the settings and KnownFolders already updated.
        _eventFacade.PublishAndForget(new MeshnetDownloadsLocationChanged(), ct);

        return Task.CompletedTask;
    }
}
