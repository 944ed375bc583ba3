/*
 * Backs the file-sharing section of the dashboard: it exposes the Meshnet device list and two
 * commands that open the file-sharing window, one on its default view and one on the transfer
 * history. Each command handler first publishes a user-interaction event and an analytics event
 * without awaiting them, then awaits the message that asks for the window to be shown.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.FileSharing;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace LorbeRel.Application.ViewModels.Dashboard.FileSharing;

public class FileSharingDashboardViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    public MeshnetDeviceModelList Devices { get; }

    public IAsyncRelayCommand NavigateToFileSharingDeviceViewCommand { get; }

    public IAsyncRelayCommand NavigateToFileSharingHistoryViewCommand { get; }

    public FileSharingDashboardViewModel(
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        MeshnetDeviceModelList devices)
    {
        _eventFacade = eventFacade;

        Devices = devices;

        // The command factory receives the property name as well as the handler; the handler gets
        // a CancellationToken that it passes to every publish call.
        NavigateToFileSharingDeviceViewCommand = commandFactory.Create(
            nameof(NavigateToFileSharingDeviceViewCommand),
            NavigateToFileSharingDeviceView);

        NavigateToFileSharingHistoryViewCommand = commandFactory.Create(
            nameof(NavigateToFileSharingHistoryViewCommand),
            NavigateToFileSharingHistoryView);
    }

    private async Task NavigateToFileSharingHistoryView(CancellationToken ct)
    {
        // These two publishes are started and not awaited, so the window request below does not
        // wait for the tracking events.
        _eventFacade.PublishAsync(new DashboardsMeshnetShowTransfersClicked(), ct).SafeIgnore();
        _eventFacade.PublishAsync(
                new AnalyticsEvent(UIAnalyticItemType.Button, "all_transfers", "dashboard_screen", null), ct)
            .SafeIgnore();

        // Wrapping ShowFileSharingHistory in the window message selects the history page, and the
        // command's task completes only when this publish does.
        await _eventFacade.PublishAsync(new ShowFileSharingMainWindow(new ShowFileSharingHistory()), ct);
    }

    private async Task NavigateToFileSharingDeviceView(CancellationToken ct)
    {
        _eventFacade.PublishAsync(new DashboardsMeshnetStartNewTransferClicked(), ct).SafeIgnore();
        _eventFacade.PublishAsync(
                new AnalyticsEvent(UIAnalyticItemType.Button, "start_new_transfer", "dashboard_screen", null), ct)
            .SafeIgnore();

        // With no inner message the window opens on its default page, unlike the history command
        // above.
        await _eventFacade.PublishAsync(new ShowFileSharingMainWindow(), ct);
    }
}
