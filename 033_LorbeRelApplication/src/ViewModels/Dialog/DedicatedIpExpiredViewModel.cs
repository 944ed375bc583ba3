/*
 * Backs the notice that a dedicated IP has expired, with WasReconnected passed in for the view.
 * Activation publishes a screen analytics event. Each command first publishes a fire-and-forget
 * button event tagged dedicatedip_expired_dialog, then does its own work.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Messages.DedicatedIp;

namespace LorbeRel.Application.ViewModels.Dialog;

public class DedicatedIpExpiredViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    public DedicatedIpExpiredViewModel(IEventFacade eventFacade, ICommandFactory commandFactory, bool wasReconnected)
    {
        _eventFacade = eventFacade;
        WasReconnected = wasReconnected;

        GetDedicatedIpCommand = commandFactory.Create(nameof(GetDedicatedIpCommand), GetDedicatedIp);
        GotItCommand = commandFactory.Create(nameof(GotItCommand), GotIt);
        CloseCommand = commandFactory.Create(nameof(CloseCommand), Close);
    }

    public bool WasReconnected { get; }

    public IAsyncRelayCommand GetDedicatedIpCommand { get; }

    public IAsyncRelayCommand GotItCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Screen, "dedicatedip_expired_dialog"),
            cancellationToken);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Reports the click, then awaits publishing of the buy message before closing the dialog. The
    /// publish uses the default token rather than ct.
    /// </summary>
    private async Task GetDedicatedIp(CancellationToken ct)
    {
        PublishButtonClick("get_dedicatedip");
        await _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked(), default);
        await TryCloseAsync();
    }

    private async Task GotIt(CancellationToken ct)
    {
        PublishButtonClick("got_it");
        await TryCloseAsync();
    }

    /// <summary>
    /// Only records the click and completes synchronously; it does not call TryCloseAsync.
    /// </summary>
    private Task Close(CancellationToken ct)
    {
        PublishButtonClick("close");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Publishing is not awaited, so the command methods carry on as soon as the event is handed
    /// off.
    /// </summary>
    private void PublishButtonClick(string itemName)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, itemName, "dedicatedip_expired_dialog"));
    }
}
