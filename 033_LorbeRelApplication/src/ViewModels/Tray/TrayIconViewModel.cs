/*
 * Drives the tray icon. It mirrors the VPN state from connection-state events and raises change
 * notification, and it offers commands to open the shell or quit, each of which first publishes an
 * analytics event. It also acts as the tray fallback notification manager: it raises an event for
 * the view to show a balloon and remembers only the last notification id.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.ViewModels.Tray;

public class TrayIconViewModel
    : Screen,
        IEventHandler<VpnConnectionStateChanged>,
        LorbeRel.Core.Interfaces.ToastNotifications.INotificationManager
{
    private readonly IEventFacade _eventFacade;
    private readonly IStayConnectedToVpnManager _stayConnectedToVpnManager;
    /// <summary>
    /// Last state received from connection events; it holds the enum's default until the first
    /// event arrives.
    /// </summary>
    private VpnState _vpnState;

    public TrayIconViewModel(
        IEventFacade eventFacade,
        IStayConnectedToVpnManager stayConnectedToVpnManager,
        ICommandFactory commandFactory)
    {
        _eventFacade = eventFacade;
        _stayConnectedToVpnManager = stayConnectedToVpnManager;
        OpenAppCommand = commandFactory.Create("OpenAppCommand", OpenAppAsync);
        QuitAppCommand = commandFactory.Create("QuitAppCommand", QuitAppAsync);
    }

    public IAsyncRelayCommand OpenAppCommand { get; }
    public IAsyncRelayCommand QuitAppCommand { get; }

    public VpnState VpnState
    {
        get => _vpnState;
        set
        {
            // Skipping equal values means bindings are not notified when a repeated event carries
            // the same state.
            if (_vpnState == value)
            {
                return;
            }

            _vpnState = value;
            NotifyOfPropertyChange(nameof(VpnState));
        }
    }

    /// <summary>
    /// Raised to show a notification as a tray balloon; the tray icon view shows it.
    /// </summary>
    public event System.EventHandler<LorbeRel.Core.Models.Tray.TrayNotificationEventArgs>? TrayNotificationRequested;

    /// <summary>
    /// Overwritten by each ShowNotification call; null until the first one.
    /// </summary>
    private string? _lastNotificationMessageId;

    /// <summary>
    /// The tray fallback for notifications that cannot be shown as toasts; only the last one is
    /// kept as active.
    /// </summary>
    public void ShowNotification(
        LorbeRel.Core.Models.ToastNotifications.Notifications.Notification notification,
        int dispatcherPriority = 0,
        LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType? notificationType = LorbeRel.Core.Models.NotificationCenter.Contracts.InAppNotificationEventType.Unknown)
    {
        // The id is recorded before the event is raised, so it counts as active even when no
        // handler is attached and nothing is shown.
        _lastNotificationMessageId = notification.MessageId;
        TrayNotificationRequested?.Invoke(this, new LorbeRel.Core.Models.Tray.TrayNotificationEventArgs(notification));
    }

    /// <summary>
    /// Gives at most the last balloon's id, whatever the group.
    /// </summary>
    public System.Collections.Generic.IEnumerable<string> GetActiveNotificationIds(string groupId)
        => string.IsNullOrEmpty(_lastNotificationMessageId) ? [] : [_lastNotificationMessageId];

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        VpnState = notification.State.State;
        return Task.CompletedTask;
    }

    public Task OpenApp()
    {
        // Runs through the command with a null parameter, so callers get the same analytics and
        // shell-showing path as a tray click.
        return OpenAppCommand.ExecuteAsync(null);
    }

    private async Task OpenAppAsync(CancellationToken ct)
    {
        // Analytics is fire-and-forget with CancellationToken.None, so cancelling the command
        // cannot drop it; only the shell request observes ct.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Button, "open_app", "tray"), CancellationToken.None);
        await _eventFacade.PublishAsync(new ShowShell(), ct);
    }

    private async Task QuitAppAsync(CancellationToken ct)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Button, "quit_app", "tray"), CancellationToken.None);
        // Shutdown is awaited but receives no token, so cancelling the command does not stop it.
        await _stayConnectedToVpnManager.ShutdownApp();
    }
}
