/*
 * Conducts the three device tabs with one active at a time, added in the order all, personal,
 * external. The all-devices tab is also exposed on its own so that callers can read its selection.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Lists;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public class FavoriteDevicesTabContainerViewModel : Conductor<DeviceListViewModel>.Collection.OneActive
{
    public FavoriteDevicesTabContainerViewModel(
        AllDevicesListViewModel allDevicesListViewModel,
        PersonalDevicesListViewModel personalDevicesListViewModel,
        ExternalDevicesListViewModel externalDevicesListViewModel)
    {
        AllDevicesViewModel = allDevicesListViewModel;
        Items.AddRange(new DeviceListViewModel[] { allDevicesListViewModel, personalDevicesListViewModel, externalDevicesListViewModel });
    }

    public AllDevicesListViewModel AllDevicesViewModel { get; }
}
