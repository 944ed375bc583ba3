/*
 * Backs the title-bar notification button. It mirrors the icon state and count received through
 * UpdateNotificationIconInfo events. On click, it toggles the notification panel and reports UI
 * analytics events. Property setters raise change notifications only when a value actually
 * changes.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Notifications.Models;
using Screen = Caliburn.Micro.Screen;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Notifications.Titlebar;

public class NotificationButtonViewModel
    : Screen,
        IEventHandler<UpdateNotificationIconInfo>,
        IIconButtonDataContext
{
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly NotificationPanelViewModel _notificationPanelViewModel;

    private ICommand? _command;
    private IconButtonState _state;
    private int _count;

    public NotificationButtonViewModel(
        ICommandFactory commandFactory,
        IBridaLiaUiEvents appUiEvents,
        NotificationPanelViewModel notificationPanelViewModel
    )
    {
        _appUiEvents = appUiEvents;
        _notificationPanelViewModel = notificationPanelViewModel;

        // The command factory wraps the click handler under the property name, so a button bound
        // to Command runs OnClick.
        Command = commandFactory.Create(nameof(Command), OnClick);
    }

    public ICommand? Command
    {
        get => _command;
        set
        {
            // Equality guards on each setter avoid raising PropertyChanged when an event repeats
            // the current value.
            if (Equals(_command, value))
            {
                return;
            }

            _command = value;

            NotifyOfPropertyChange();
        }
    }

    public IconButtonState State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;

            NotifyOfPropertyChange();
        }
    }

    public int Count
    {
        get => _count;
        set
        {
            if (_count == value)
            {
                return;
            }

            _count = value;

            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Applies the event synchronously, state first and then count; each raises its own change
    /// notification only if it differs.
    /// </summary>
    public Task Handle(UpdateNotificationIconInfo iconInfo, CancellationToken cancellationToken)
    {
        State = iconInfo.State;
        Count = iconInfo.NewNotificationCount;

        return Task.CompletedTask;
    }

    private async Task OnClick(CancellationToken token)
    {
        // The panel toggle is awaited before the analytics calls, so the click is reported only
        // after the toggle finishes. The panel-shown event is sent only when State is not Dot.
        await _notificationPanelViewModel.ToggleNotifications();
        _appUiEvents.ItemClicked("home_screen", "notifications", UIItemType.Button);
        if (State != IconButtonState.Dot)
        {
            _appUiEvents.ItemShown("home_screen", "notification_panel", UIItemType.Panel);
        }
    }
}
