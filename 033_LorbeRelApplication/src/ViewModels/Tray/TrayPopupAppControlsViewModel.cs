/*
 * Tray popup controls for opening and quitting the app. OpenApp publishes a show-shell message and
 * then a close-tray message. ShutdownApp closes the tray, publishes a "quit_app" analytics event
 * tagged with the tray, and then awaits the stay-connected manager's shutdown. TrayPopupViewModel
 * handles CloseTray by raising its CloseRequested event.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Tray;

public class TrayPopupAppControlsViewModel : Screen
{
    public IAsyncRelayCommand ShutdownAppCommand { get; }

    private readonly IEventFacade _eventFacade;
    private readonly IStayConnectedToVpnManager _stayConnectedToVpnManager;

    public TrayPopupAppControlsViewModel(
        IEventFacade eventFacade,
        IStayConnectedToVpnManager stayConnectedToVpnManager,
        ICommandFactory commandFactory)
    {
        _eventFacade = eventFacade;
        _stayConnectedToVpnManager = stayConnectedToVpnManager;

        ShutdownAppCommand = commandFactory.Create(nameof(ShutdownAppCommand), ShutdownApp);
    }

    public void OpenApp()
    {
        SendShowShellMessage();
        SendCloseTrayMessage();
    }

    /// <summary>
    /// The tray is told to close first, so the popup goes away before the analytics event and the
    /// shutdown.
    /// </summary>
    public async Task ShutdownApp(CancellationToken ct)
    {
        SendCloseTrayMessage();

        _eventFacade.PublishAndForget(new LorbeRel.Core.Models.Notifications.AnalyticsEvent(
            LorbeRel.Core.Enums.UIAnalyticItemType.Tray, "quit_app", "tray"));

        await _stayConnectedToVpnManager.ShutdownApp();
    }

    private void SendShowShellMessage()
    {
        _eventFacade.PublishAndForget(new LorbeRel.Core.Messages.Tray.ShowShell());
    }

    private void SendCloseTrayMessage()
    {
        // The task from PublishAsync is not awaited, so the callers carry on at once.
        _eventFacade.PublishAsync(new LorbeRel.Core.Messages.Tray.CloseTray());
    }
}
