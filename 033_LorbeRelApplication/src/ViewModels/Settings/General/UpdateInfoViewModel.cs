/*
 * Four update event handlers set IsAvailable, and three of them also record which update dialog to
 * open; UpdateClicked later passes that recorded type to the dialog manager. Every real change of
 * IsAvailable updates the settings icon and the account icon state together. The no-update notice
 * is cleared when a check starts and is set again only by the shell service's NoUpdateFound event,
 * which the constructor subscribes to.
 */
using UpdateInfoType = LorbeRel.Application.ViewModels.Settings.Update.UpdateInfoType;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Update;
using LorbeRel.Core.Models.Updates;
using AppShutdownRequestedForUpdate = LorbeRel.Core.Models.Updates.AppShutdownRequestedForUpdate;

namespace LorbeRel.Application.ViewModels.Settings.General;

/// <summary>
/// Drives the update bar: shows it after an update event, hides it after relaunch, and mirrors its
/// state on the settings and account icons. Its check for updates goes through the shell's update
/// service, whose "no update found" shows the notice.
/// </summary>
public class UpdateInfoViewModel : Screen,
    IAvailabilityState,
    IEventHandler<AppLaunchedAfterUpdate>,
    IEventHandler<UpdateInstalled>,
    IEventHandler<SystemRebootRequiredByUpdater>,
    IEventHandler<AppShutdownRequestedForUpdate>
{
    private readonly IUpdateInfoDialogManager _updateInfoDialogManager;
    private readonly ISettingsIcon _settingsIcon;
    private readonly IAccountIconState _accountIconState;
    private readonly IShellUpdateService _shellUpdateService;
    /// <summary>
    /// Holds its default value until UpdateInstalled, SystemRebootRequiredByUpdater or
    /// AppShutdownRequestedForUpdate sets it; AppLaunchedAfterUpdate leaves it unchanged.
    /// </summary>
    private UpdateInfoType _updateInfoType;
    private bool _isAvailable;
    private bool _isNoUpdateFound;

    public UpdateInfoViewModel(
        IUpdateInfoDialogManager updateInfoDialogManager,
        ISettingsIcon settingsIcon,
        IAccountIconState accountIconState,
        ICommandFactory commandFactory,
        IShellUpdateService shellUpdateService)
    {
        _updateInfoDialogManager = updateInfoDialogManager;
        _settingsIcon = settingsIcon;
        _accountIconState = accountIconState;
        _shellUpdateService = shellUpdateService;
        UpdateClickedCommand = commandFactory.Create(nameof(UpdateClickedCommand), UpdateClicked);
        CheckForUpdatesCommand = commandFactory.Create(nameof(CheckForUpdatesCommand), CheckForUpdates);
        // The handler only sets the flag; clearing it is left to CheckForUpdates.
        _shellUpdateService.NoUpdateFound += (_, _) => IsNoUpdateFound = true;
    }

    public System.Windows.Input.ICommand UpdateClickedCommand { get; }

    public System.Windows.Input.ICommand CheckForUpdatesCommand { get; }

    /// <summary>
    /// The notice that the last check found no newer version.
    /// </summary>
    public bool IsNoUpdateFound
    {
        get => _isNoUpdateFound;
        set
        {
            if (_isNoUpdateFound == value)
            {
                return;
            }

            _isNoUpdateFound = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsAvailable
    {
        get => _isAvailable;
        set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            // Runs only when the value actually changes, so repeated events with the same
            // visibility do not touch the icons again.
            OnIsUpdateInfoBarVisibleChanged();
            NotifyOfPropertyChange();
        }
    }

    public Task CheckForUpdates(CancellationToken ct)
    {
        // Cleared before the forced check, so a notice from an earlier check does not stay visible
        // while the new check runs.
        IsNoUpdateFound = false;
        return _shellUpdateService.ForceUpdateCheck();
    }

    public Task UpdateClicked(CancellationToken ct)
    {
        return _updateInfoDialogManager.ShowDialog(_updateInfoType);
    }

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        IsAvailable = false;
        return Task.CompletedTask;
    }

    public Task Handle(UpdateInstalled notification, CancellationToken cancellationToken)
    {
        // IsAvailable is set before the type, so the icon update triggered here runs while
        // _updateInfoType still holds its previous value; only UpdateClicked reads the type.
        IsAvailable = true;
        _updateInfoType = UpdateInfoType.UpdateInstalled;
        return Task.CompletedTask;
    }

    public Task Handle(SystemRebootRequiredByUpdater notification, CancellationToken cancellationToken)
    {
        IsAvailable = true;
        // Exit code 3010 selects SystemRebootRequired, and any other code, for example 0 or 1,
        // selects SystemRebootRequiredByUpdater.
        _updateInfoType = notification.ExitCode == 3010
            ? UpdateInfoType.SystemRebootRequired
            : UpdateInfoType.SystemRebootRequiredByUpdater;
        return Task.CompletedTask;
    }

    public Task Handle(AppShutdownRequestedForUpdate notification, CancellationToken cancellationToken)
    {
        IsAvailable = true;
        _updateInfoType = UpdateInfoType.AppShutdownRequested;
        return Task.CompletedTask;
    }

    private void OnIsUpdateInfoBarVisibleChanged()
    {
        if (IsAvailable)
        {
            // Caution marks the settings icon while the bar is available and Clear removes the
            // mark; the account icon receives the same flag in both cases.
            _settingsIcon.Caution();
        }
        else
        {
            _settingsIcon.Clear();
        }
        _accountIconState.SetUpdateAvailable(IsAvailable);
    }
}
