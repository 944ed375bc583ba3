/*
 * Backs the meshnet settings screen, covering the file-sharing context-menu toggle, the toggle
 * that turns meshnet off for multi-user Windows, and the folder that receives shared files. The
 * multi-user command is built once, on initialization. Each activation reloads every value from
 * app settings and the shared feature config, rebuilds the downloads-location command and
 * publishes a screen analytics event. Context-menu changes are saved only when
 * UserInteractionChecker reports a UI click, so values assigned while loading are not written
 * back. The multi-user toggle sets its property to null while it runs, may ask for confirmation
 * and disable meshnet, and then stores and shows the result.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.DalroFen.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using Screen = Caliburn.Micro.Screen;
using System.IO;

namespace LorbeRel.Application.ViewModels.Settings.Meshnet;

public class MeshnetSettingsViewModel : Screen
{
    private readonly IAppSettingsManager _settings;
    private readonly IEventFacade _eventFacade;
    private readonly ICommandFactory _commandFactory;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IMeshnetSettingsManager _meshnetSettingsManager;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetService _meshnetService;
    private readonly ILogger<MeshnetSettingsViewModel> _logger;
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;

    private bool _isMeshnetWindowsContextMenuEnabled;
    /// <summary>
    /// Nullable by design: null marks a multi-user toggle still in progress, and
    /// ToggleMeshnetWindowsMultiUser returns early while it is null.
    /// </summary>
    private bool? _isMeshnetWindowsMultiUserTurnOffEnabled;
    private bool _isMeshnetWindowsMultiUserFcEnabled;
    private string _currentMeshnetDownloadsLocation = string.Empty;
    private bool _changeMeshnetDownloadLocationEnabled;
    /// <summary>
    /// Both commands stay null until OnInitializeAsync or the first activation assigns them.
    /// </summary>
    private IAsyncRelayCommand _changeMeshnetDownloadsLocationCommand = null!;
    private IAsyncRelayCommand _toggleWindowsMultiUserValueCommand = null!;

    public MeshnetSettingsViewModel(
        IAppSettingsManager settings,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig,
        IMeshnetSettingsManager meshnetSettingsManager,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetService meshnetService,
        ILogger<MeshnetSettingsViewModel> logger,
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker)
    {
        _settings = settings;
        _eventFacade = eventFacade;
        _commandFactory = commandFactory;
        _sharedFeatureConfig = sharedFeatureConfig;
        _meshnetSettingsManager = meshnetSettingsManager;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetService = meshnetService;
        _logger = logger;
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
    }

    public bool IsMeshnetWindowsContextMenuEnabled
    {
        get
        {
            return _isMeshnetWindowsContextMenuEnabled;
        }

        set
        {
            if (_isMeshnetWindowsContextMenuEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsContextMenuEnabled = value;
            // The handler runs before the change notification, and only for real changes, because
            // the equality check returns first. Assigning the same value therefore never saves or
            // publishes anything.
            OnIsMeshnetWindowsContextMenuEnabledChanged();
            NotifyOfPropertyChange(nameof(IsMeshnetWindowsContextMenuEnabled));
        }
    }

    /// <summary>
    /// Holds three states: true or false mirror the stored setting, and null means a toggle is
    /// still being processed.
    /// </summary>
    public bool? IsMeshnetWindowsMultiUserTurnOffEnabled
    {
        get
        {
            return _isMeshnetWindowsMultiUserTurnOffEnabled;
        }

        set
        {
            if (_isMeshnetWindowsMultiUserTurnOffEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserTurnOffEnabled = value;
            NotifyOfPropertyChange(nameof(IsMeshnetWindowsMultiUserTurnOffEnabled));
        }
    }

    public bool IsMeshnetWindowsMultiUserFcEnabled
    {
        get
        {
            return _isMeshnetWindowsMultiUserFcEnabled;
        }

        set
        {
            if (_isMeshnetWindowsMultiUserFcEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsMultiUserFcEnabled = value;
            NotifyOfPropertyChange(nameof(IsMeshnetWindowsMultiUserFcEnabled));
        }
    }

    public string CurrentMeshnetDownloadsLocation
    {
        get
        {
            return _currentMeshnetDownloadsLocation;
        }

        set
        {
            // The comparison is ordinal, so a path that differs only in letter case still counts
            // as a change and raises a notification.
            if (string.Equals(_currentMeshnetDownloadsLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentMeshnetDownloadsLocation = value;
            NotifyOfPropertyChange(nameof(CurrentMeshnetDownloadsLocation));
        }
    }

    public bool ChangeMeshnetDownloadLocationEnabled
    {
        get
        {
            return _changeMeshnetDownloadLocationEnabled;
        }

        set
        {
            if (_changeMeshnetDownloadLocationEnabled == value)
            {
                return;
            }

            _changeMeshnetDownloadLocationEnabled = value;
            NotifyOfPropertyChange(nameof(ChangeMeshnetDownloadLocationEnabled));
        }
    }

    /// <summary>
    /// This command is replaced with a new instance on every activation, so the Equals guard does
    /// not suppress those notifications.
    /// </summary>
    public IAsyncRelayCommand ChangeMeshnetDownloadsLocationCommand
    {
        get
        {
            return _changeMeshnetDownloadsLocationCommand;
        }

        private set
        {
            if (Equals(_changeMeshnetDownloadsLocationCommand, value))
            {
                return;
            }

            _changeMeshnetDownloadsLocationCommand = value;
            NotifyOfPropertyChange(nameof(ChangeMeshnetDownloadsLocationCommand));
        }
    }

    public IAsyncRelayCommand ToggleWindowsMultiUserValueCommand
    {
        get
        {
            return _toggleWindowsMultiUserValueCommand;
        }

        private set
        {
            if (Equals(_toggleWindowsMultiUserValueCommand, value))
            {
                return;
            }

            _toggleWindowsMultiUserValueCommand = value;
            NotifyOfPropertyChange(nameof(ToggleWindowsMultiUserValueCommand));
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The command is created once per screen, because initialization runs only the first time
        // the screen is activated.
        ToggleWindowsMultiUserValueCommand = _commandFactory.Create(nameof(ToggleWindowsMultiUserValueCommand), ToggleWindowsMultiUser);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Values are re-read on every activation, so changes made elsewhere while the screen was
        // hidden show up when it is reopened.
        LoadMeshnetSettingsValues();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_settings", "settings_window"), cancellationToken);
        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// This method's name is passed to UserInteractionChecker.IsUiClick. NoInlining keeps it as a
    /// separate method at run time rather than folded into its caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMeshnetSettingsValues()
    {
        IsMeshnetWindowsContextMenuEnabled = _settings.Get().IsMeshnetWindowsContextMenuEnabled;
        IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
        // A null or empty stored location falls back to the default downloads folder, expanded to
        // a full path; the stored value itself is left empty.
        CurrentMeshnetDownloadsLocation = string.IsNullOrEmpty(_settings.Get().CurrentMeshnetDownloadsLocation)
            ? Path.GetFullPath(KnownFolders.DefaultDownloadsFolder)
            : _settings.Get().CurrentMeshnetDownloadsLocation;
        // Changing the folder is allowed only when the feature flag is on and file sharing is
        // currently available; either one false disables it.
        ChangeMeshnetDownloadLocationEnabled = _sharedFeatureConfig.CurrentValue.FileSharingChangeDownloadsLocationEnabled && _meshnetAvailabilityChecker.IsFileSharingAvailable();
        IsMeshnetWindowsMultiUserFcEnabled = _sharedFeatureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled;
        ChangeMeshnetDownloadsLocationCommand = _commandFactory.Create(
            nameof(ChangeMeshnetDownloadsLocationCommand),
            ChangeMeshnetDownloadsLocationAndSendAnalytics);
    }

    private void OnIsMeshnetWindowsContextMenuEnabledChanged()
    {
        // When IsUiClick returns false, the new value stays in the property only, with no save,
        // event or analytics.
        if (!UserInteractionChecker.IsUiClick(nameof(LoadMeshnetSettingsValues)))
        {
            return;
        }

        _logger.LogUserJourneyEvent("MeshnetSettingsFileSharingContextToggleClicked");
        // The setting is saved before the change event is published, and SafeIgnore logs the
        // publish task instead of awaiting it.
        _settings.Save(s => s.IsMeshnetWindowsContextMenuEnabled = IsMeshnetWindowsContextMenuEnabled);
        _eventFacade.PublishAsync(new MeshnetWindowsContextMenuEnabledChanged(IsMeshnetWindowsContextMenuEnabled)).SafeIgnore(_logger);
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Toggle, "file_sharing_context_menu", "meshnet_settings", IsMeshnetWindowsContextMenuEnabled ? "on" : "off"));
    }

    private Task ToggleWindowsMultiUser(CancellationToken ct)
    {
        // The toggle runs on a thread-pool task; the token only stops it from starting if it is
        // already cancelled, and past that point it is passed down.
        return Task.Run(
            async () =>
            {
                await ToggleMeshnetWindowsMultiUser(ct);
            },
            ct);
    }

    private async Task ToggleMeshnetWindowsMultiUser(CancellationToken ct)
    {
        // A null value means an earlier toggle has not finished, so repeated clicks during that
        // time are ignored.
        if (IsMeshnetWindowsMultiUserTurnOffEnabled is null)
        {
            return;
        }

        // The requested state is the opposite of the shown one: if the property shows false,
        // isEnabling is true and the block is being turned on.
        var isEnabling = !IsMeshnetWindowsMultiUserTurnOffEnabled.Value;
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Toggle, "multi_user_os_meshnet", "meshnet_settings", isEnabling ? "on" : "off"), ct);

        // Clearing the value to null marks the toggle as in progress until one of the assignments
        // below restores it.
        IsMeshnetWindowsMultiUserTurnOffEnabled = null;
        // The confirmation is shown only when the block is being turned on, meshnet is enabled and
        // other OS users are active; otherwise the value is applied directly.
        var isActive = isEnabling && _settings.Get().IsMeshnetEnabled;
        if (isActive)
        {
            // IsMultiOsUsersActive is queried only when turning the block on while meshnet is
            // enabled; in every other case isActive stays false.
            isActive = await _meshnetSettingsManager.IsMultiOsUsersActive();
        }

        if (isActive)
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Screen, "meshnet_multi_user_setting_change", string.Empty), ct);
            var isDemanderTakingOver = await GetDemanderResult();
            if (!isDemanderTakingOver)
            {
                // On cancel, the property is restored from the saved setting rather than from a
                // local copy, and nothing is persisted.
                IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel", "meshnet_multi_user_setting_change"), ct);
                return;
            }

            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "continue", "meshnet_multi_user_setting_change"), ct);
            // DisableMesh is not awaited; any failure is only logged through SafeIgnore, and the
            // new setting is stored regardless.
            _meshnetService.DisableMesh("User disabled meshnet access to multi windows users").SafeIgnore(_logger);
        }

        // Storing happens before the property update. For example, a shown false that is confirmed
        // disables meshnet, stores true and then shows true.
        _meshnetSettingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(isEnabling);
        IsMeshnetWindowsMultiUserTurnOffEnabled = isEnabling;
    }

    /// <summary>
    /// A folder picker is shown, and a selection is kept only when the dialog returns true with a
    /// non-empty folder. The choice goes into settings, the property and KnownFolders, and then
    /// MeshnetDownloadsLocationChanged is published.
    /// </summary>
    private Task ChangeMeshnetDownloadsLocationAndSendAnalytics(CancellationToken ct)
    {
        // Track button press
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "change_meshnet_downloads_location", "meshnet_settings"), ct);

        var openFileDialog = new OpenFolderDialog();
        var result = openFileDialog.ShowDialog();
        var path = openFileDialog.FolderName;

        // ShowDialog returns a nullable bool, so both false and null count as a cancel and leave
        // everything unchanged.
        if (result != true || string.IsNullOrEmpty(path))
        {
            return Task.CompletedTask;
        }

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "save_new_meshnet_downloads_location", "meshnet_settings"), ct);

        // The selection is normalized to a full path once, and that same string is saved,
        // displayed and assigned to KnownFolders.DownloadsFolder.
        var newPath = Path.GetFullPath(path);
        _settings.Save(s => s.CurrentMeshnetDownloadsLocation = newPath);
        CurrentMeshnetDownloadsLocation = newPath;
        KnownFolders.DownloadsFolder = newPath;

        _eventFacade.PublishAndForget(new MeshnetDownloadsLocationChanged(), ct);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The caller treats true from this Yes/No dialog as continue, which disables meshnet, and
    /// false as cancel.
    /// </summary>
    private Task<bool> GetDemanderResult()
    {
        return _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.MeshnetSettingsWindowsMultiuserInactiveAlertTitle.GetEnumValue(),
            TranslationKeys.MeshnetSettingsFcEnableWindowsMultiuserAlert.GetEnumValue(),
            TranslationKeys.ButtonEnable.GetEnumValue(),
            TranslationKeys.ButtonCancel.GetEnumValue());
    }
}
