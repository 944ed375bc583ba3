/*
 * Dialog for choosing favorite devices. Save and Close each publish a click event without waiting
 * for it. Save then collects the selected devices from the all-devices tab, waits for the
 * FavoriteDevicesSaved publish and only then closes. A file sharing notification updates
 * IsFileSharingEnabled, which notifies only when the value differs.
 */
using System.Linq;
using BrareVan.Communication.InProcess;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Application.ViewModels.DashboardOld.Messages;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public class FavoriteDevicesViewModel : Screen, IEventHandler<FileSharingEnabledChanged>
{
    private readonly IEventFacade _eventFacade;

    public FavoriteDevicesViewModel(FavoriteDevicesTabContainerViewModel favoriteDevicesTabContainer, IEventFacade eventFacade)
    {
        FavoriteDevicesTabContainer = favoriteDevicesTabContainer;
        _eventFacade = eventFacade;
    }

    public FavoriteDevicesTabContainerViewModel FavoriteDevicesTabContainer { get; }

    private bool _isFileSharingEnabled;
    public bool IsFileSharingEnabled
    {
        get => _isFileSharingEnabled;
        set
        {
            if (_isFileSharingEnabled == value)
            {
                return;
            }

            _isFileSharingEnabled = value;
            NotifyOfPropertyChange(nameof(IsFileSharingEnabled));
        }
    }

    public async Task Save()
    {
        // The click event is published without being awaited, so it does not hold up the save.
        _eventFacade.PublishAsync(new DashboardsFavoriteDevicesTabSaveClicked()).SafeIgnore();

        // Selection is read only from the all-devices tab, and ToArray takes a snapshot before the
        // publish.
        var selectedDevices = FavoriteDevicesTabContainer.AllDevicesViewModel.Devices.Where(d => d.IsSelected).ToArray();
        await _eventFacade.PublishAsync(new FavoriteDevicesSaved(selectedDevices), CancellationToken.None);
        // Closing after the awaited publish keeps the screen open until the save publish
        // completes.
        await TryCloseAsync();
    }

    public async Task Close()
    {
        _eventFacade.PublishAsync(new DashboardsFavoriteDevicesTabCloseClicked()).SafeIgnore();
        await TryCloseAsync();
    }

    public Task Handle(FileSharingEnabledChanged notification, CancellationToken cancellationToken)
    {
        IsFileSharingEnabled = notification.IsEnabled;
        return Task.CompletedTask;
    }
}
