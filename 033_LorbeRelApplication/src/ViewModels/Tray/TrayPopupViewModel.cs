/*
 * Root view model of the tray popup. It conducts the connection state, recents, dedicated IP and
 * app control screens, plus each tray zone item present at construction, so their activation
 * follows the popup's. It raises CloseRequested when a CloseTray message arrives.
 */
using System.Collections.ObjectModel;
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;

namespace LorbeRel.Application.ViewModels.Tray;

public class TrayPopupViewModel : Conductor<TrayZoneContentViewModel>.Collection.AllActive,
    LorbeRel.Core.Interfaces.Messaging.IUiEventHandler<LorbeRel.Core.Messages.Tray.CloseTray>
{
    public event EventHandler CloseRequested;

    public ReadOnlyObservableCollection<TrayZoneContentViewModel> TrayZoneItems { get; }

    public ConnectionStateContainerViewModel ConnectionStateContainerViewModel { get; }

    public TrayRecentsViewModel TrayRecentsViewModel { get; }

    public TrayDedicatedIPViewModel TrayDedicatedIPViewModel { get; }

    public TrayPopupAppControlsViewModel AppControls { get; }

    public TrayPopupViewModel(TrayRecentsViewModel trayRecentsViewModel, TrayDedicatedIPViewModel trayDedicatedIPViewModel, TrayPopupAppControlsViewModel appControlsViewModel, ConnectionStateContainerViewModel connectionStateContainerViewModel, ITrayZoneItems trayZoneItems)
    {
        TrayRecentsViewModel = trayRecentsViewModel;
        TrayDedicatedIPViewModel = trayDedicatedIPViewModel;
        AppControls = appControlsViewModel;
        ConnectionStateContainerViewModel = connectionStateContainerViewModel;

        ConnectionStateContainerViewModel.ConductWith(this);
        TrayRecentsViewModel.ConductWith(this);
        TrayDedicatedIPViewModel.ConductWith(this);
        AppControls.ConductWith(this);

        // Uses the tray zone's own read-only collection rather than a copy.
        TrayZoneItems = trayZoneItems.Items;
        // Only the items present now are conducted here, so an item added to the zone later is not
        // tied to this popup by this loop.
        foreach (var trayZoneItem in TrayZoneItems)
        {
            trayZoneItem.ConductWith(this);
        }
    }

    /// <summary>
    /// Close tray by external class
    /// </summary>
    public Task Handle(LorbeRel.Core.Messages.Tray.CloseTray message, CancellationToken cancellationToken)
    {
        // With no subscribers, nothing happens, and the task still completes.
        CloseRequested?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}
