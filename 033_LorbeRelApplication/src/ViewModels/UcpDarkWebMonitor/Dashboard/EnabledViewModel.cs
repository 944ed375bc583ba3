/*
 * Switches the dashboard's dark web monitor area between two child screens each time a
 * state-update notification arrives, with the conductor keeping only one of them active at a time.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard;

public class EnabledViewModel : Conductor<Screen>.Collection.OneActive,
    IUiEventHandler<DarkWebMonitorStateUpdated>, INotificationHandler<DarkWebMonitorStateUpdated>
{
    private readonly LeaksFoundViewModel _leaksFoundViewModel;
    private readonly NoLeaksFoundViewModel _noLeaksFoundViewModel;

    public EnabledViewModel(LeaksFoundViewModel leaksFoundViewModel, NoLeaksFoundViewModel noLeaksFoundViewModel)
    {
        _leaksFoundViewModel = leaksFoundViewModel;
        _noLeaksFoundViewModel = noLeaksFoundViewModel;
    }

    public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        // A null Summary makes the lifted comparison false, so a missing summary is treated like
        // zero breaches and shows the no-leaks screen; for example, 3 unresolved breaches shows
        // the leaks screen.
        var screen = notification.NewState.Summary?.TotalUnresolvedBreaches > 0
            ? _leaksFoundViewModel
            : (Screen)_noLeaksFoundViewModel;

        await ActivateItemAsync(screen, cancellationToken);
    }
}
