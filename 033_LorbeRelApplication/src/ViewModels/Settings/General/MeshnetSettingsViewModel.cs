/*
 * Drives the Meshnet part of general settings: a file-sharing context-menu toggle, a multi-user
 * block toggle and a downloads-folder picker. Each activation reloads the values from app settings
 * and shared feature config and rebuilds the downloads command, while the multi-user command is
 * created once at initialization. Context-menu changes are saved and published only when they come
 * from a UI click, so loading values is not reported back as a user action. The multi-user toggle
 * sets its value to null while it works, may ask for confirmation and turn Meshnet off, then
 * stores the new value through the Meshnet settings manager.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.DalroFen.Utilities;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using static LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.ViewModels.Settings.General;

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
    /// Nullable on purpose: null marks a multi-user toggle in progress, and
    /// ToggleMeshnetWindowsMultiUser ignores clicks while it is null.
    /// </summary>
    private bool? _isMeshnetWindowsMultiUserTurnOffEnabled;
    /// <summary>
    /// Copied from the shared feature flag MeshnetMultiUserPreventionEnabled on every activation;
    /// nothing in this class writes it back.
    /// </summary>
    private bool _isMeshnetWindowsMultiUserFcEnabled;
    private string _currentMeshnetDownloadsLocation;
    private bool _changeMeshnetDownloadLocationEnabled;
    private IAsyncRelayCommand _changeMeshnetDownloadsLocationCommand;
    private IAsyncRelayCommand _toggleWindowsMultiUserValueCommand;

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
        get => _isMeshnetWindowsContextMenuEnabled;
        set
        {
            if (_isMeshnetWindowsContextMenuEnabled == value)
            {
                return;
            }

            _isMeshnetWindowsContextMenuEnabled = value;
            // The change handler runs before the notification. It decides for itself whether the
            // change came from the user and should be saved.
            OnIsMeshnetWindowsContextMenuEnabledChanged();
            NotifyOfPropertyChange();
        }
    }

    public bool? IsMeshnetWindowsMultiUserTurnOffEnabled
    {
        get => _isMeshnetWindowsMultiUserTurnOffEnabled;
        set
        {
            // Equals also handles null, so setting null while already null, which means busy,
            // raises no notification.
            if (Equals(_isMeshnetWindowsMultiUserTurnOffEnabled, value))
            {
                return;
            }

            _isMeshnetWindowsMultiUserTurnOffEnabled = value;
            NotifyOfPropertyChange();
        }
    }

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

    public string CurrentMeshnetDownloadsLocation
    {
        get => _currentMeshnetDownloadsLocation;
        set
        {
            // Ordinal comparison: a path that differs only in letter case counts as a change and
            // is notified.
            if (string.Equals(_currentMeshnetDownloadsLocation, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentMeshnetDownloadsLocation = value;
            NotifyOfPropertyChange();
        }
    }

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

    public IAsyncRelayCommand ChangeMeshnetDownloadsLocationCommand
    {
        get => _changeMeshnetDownloadsLocationCommand;
        // A new command instance is assigned on every activation, and the reference comparison
        // makes each new one notify its binding.
        private set
        {
            if (Equals(_changeMeshnetDownloadsLocationCommand, value))
            {
                return;
            }

            _changeMeshnetDownloadsLocationCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand ToggleWindowsMultiUserValueCommand
    {
        get => _toggleWindowsMultiUserValueCommand;
        private set
        {
            if (Equals(_toggleWindowsMultiUserValueCommand, value))
            {
                return;
            }

            _toggleWindowsMultiUserValueCommand = value;
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Created in OnInitializeAsync, which Caliburn runs once before the first activation, so
        // this command survives reactivation.
        ToggleWindowsMultiUserValueCommand = _commandFactory.Create(nameof(ToggleWindowsMultiUserValueCommand), ToggleWindowsMultiUser);

        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Reloading on every activation shows values changed elsewhere when the settings page is
        // opened again.
        LoadMeshnetSettingsValues();

        return base.OnActivateAsync(cancellationToken);
    }

    private void LoadMeshnetSettingsValues()
    {
        IsMeshnetWindowsContextMenuEnabled = _settings.Get().IsMeshnetWindowsContextMenuEnabled;
        IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
        // A null or empty stored location falls back to the full path of the default Downloads
        // folder. The fallback is only displayed, not saved.
        CurrentMeshnetDownloadsLocation = string.IsNullOrEmpty(_settings.Get().CurrentMeshnetDownloadsLocation) ? Path.GetFullPath(KnownFolders.DefaultDownloadsFolder) : _settings.Get().CurrentMeshnetDownloadsLocation;
        // The folder picker is enabled only when both the feature flag and the availability check
        // are true.
        ChangeMeshnetDownloadLocationEnabled = _sharedFeatureConfig.CurrentValue.FileSharingChangeDownloadsLocationEnabled && _meshnetAvailabilityChecker.IsFileSharingAvailable();
        IsMeshnetWindowsMultiUserFcEnabled = _sharedFeatureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled;
        ChangeMeshnetDownloadsLocationCommand = _commandFactory.Create(nameof(ChangeMeshnetDownloadsLocationCommand), ChangeMeshnetDownloadsLocationAndSendAnalytics);
    }

    private void OnIsMeshnetWindowsContextMenuEnabledChanged()
    {
        // Continues only when IsUiClick, given the loader's name, reports a UI click. Otherwise
        // nothing is logged, saved or published.
        if (!UserInteractionChecker.IsUiClick(nameof(LoadMeshnetSettingsValues)))
        {
            return;
        }

        _logger.LogUserJourneyEvent("MeshnetSettingsFileSharingContextToggleClicked");
        
        // The setting is saved before the change message is published. The publish task is not
        // awaited.
        _settings.Save(s => s.IsMeshnetWindowsContextMenuEnabled = IsMeshnetWindowsContextMenuEnabled);
        _eventFacade.PublishAsync(new MeshnetWindowsContextMenuEnabledChanged(IsMeshnetWindowsContextMenuEnabled)).SafeIgnore(_logger);
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Toggle, "file_sharing_context_menu", "general_settings", IsMeshnetWindowsContextMenuEnabled));
    }

    private Task ToggleWindowsMultiUser(CancellationToken ct)
    {
        // Runs the toggle through Task.Run, so the awaits and the dialog call start off the
        // caller's thread. A token that is already cancelled prevents the work from starting.
        return Task.Run(async () =>
        {
            await ToggleMeshnetWindowsMultiUser(ct);
        }, ct);
    }

    private async Task ToggleMeshnetWindowsMultiUser(CancellationToken ct)
    {
        // Null means an earlier toggle has not finished, so this second click is dropped.
        if (IsMeshnetWindowsMultiUserTurnOffEnabled is null)
        {
            return;
        }

        // The new value is the inverse of the displayed one: a displayed false gives isEnabling
        // true, which turns the block on.
        var isEnabling = !IsMeshnetWindowsMultiUserTurnOffEnabled.Value;

        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Toggle,
            "multi_user_os_meshnet",
            "general_settings",
            isEnabling ? "on" : "off"), ct);
        
        // Marks the toggle as busy until a final value is assigned below, which also blocks
        // re-entry through the null check above.
        IsMeshnetWindowsMultiUserTurnOffEnabled = null;

        // Asks for confirmation only when the block is being turned on, the network is on and other
        // OS users are active; in every other case the new value is applied directly.
        if (isEnabling && _settings.Get().IsMeshnetEnabled && await _meshnetSettingsManager.IsMultiOsUsersActive())
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                    UIAnalyticItemType.DisplayUI,
                    "meshnet_multi_user_setting_change",
                    "",
                    null), ct);
            
            if (!await GetDemanderResult())
            {
                // On cancel, the saved setting is shown again and nothing is stored. This also
                // clears the busy null.
                IsMeshnetWindowsMultiUserTurnOffEnabled = _settings.Get().IsMeshnetWindowsMultiUserTurnOffEnabled;
                
                _eventFacade.PublishAndForget(new AnalyticsEvent(
                    UIAnalyticItemType.Click,
                    "cancel",
                    "meshnet_multi_user_setting_change"), ct);
                
                return;
            }
            
            _eventFacade.PublishAndForget(new AnalyticsEvent(
                UIAnalyticItemType.Click,
                "continue",
                "meshnet_multi_user_setting_change"), ct);
            
            // Confirming turns Meshnet off without awaiting it, then falls through to store the
            // new value.
            _meshnetService.DisableMesh("User disabled meshnet access to multi windows users").SafeIgnore(_logger);
        }

        // Persisted through the Meshnet settings manager rather than _settings.Save. Example:
        // displayed false becomes true here and below.
        _meshnetSettingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(isEnabling);

        IsMeshnetWindowsMultiUserTurnOffEnabled = isEnabling;
    }

    private Task ChangeMeshnetDownloadsLocationAndSendAnalytics(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Click, "change_meshnet_downloads_location", "general_settings"), ct);

        // The folder dialog is modal and runs synchronously, so this method returns an already
        // completed task in every path.
        var folderBrowserDialog = new Microsoft.Win32.OpenFolderDialog();
        var result = folderBrowserDialog.ShowDialog();
        var selectedPath = folderBrowserDialog.FolderName;

        // A cancelled dialog or an empty selection saves nothing; only the first click analytics
        // event has been sent.
        if (result != true || string.IsNullOrEmpty(selectedPath))
        {
            return Task.CompletedTask;
        }

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Click, "save_new_meshnet_downloads_location", "general_settings"), ct);

        // Normalized to a full path before it is saved, displayed and assigned to KnownFolders.
        var newPath = Path.GetFullPath(selectedPath);

        // Order: the value is saved, then shown in the view, then set as the process-wide
        // downloads folder, and only then is MeshnetDownloadsLocationChanged published.
        _settings.Save(s => s.CurrentMeshnetDownloadsLocation = newPath);
        CurrentMeshnetDownloadsLocation = newPath;
        KnownFolders.DownloadsFolder = newPath;

        _eventFacade.PublishAndForget(new MeshnetDownloadsLocationChanged(), ct);

        return Task.CompletedTask;
    }

    /// <summary>
    /// A yes/no dialog with Continue and Cancel labels. The caller treats true as continue and
    /// false as cancel.
    /// </summary>
    private Task<bool> GetDemanderResult()
    {
        return _messageBoxesHandler.ShowYesNoDialog(
            MESHNET_MULTIUSER_DEMANDER_TEXT.GetEnumValue(),
            MESHNET_MULTIUSER_DEMANDER_TITLE.GetEnumValue(),
            CONTINUE.GetEnumValue(),
            CANCEL.GetEnumValue());
    }
}
