/*
 * A tab in the peer-list window that lists every peer able to receive files. Its header text comes
 * from a translation key, and Filter simply defers to FilterAll.
 */
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public class AllDevicesListViewModel : BaseDashboardDeviceListViewModel
{
    public AllDevicesListViewModel(MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler)
        : base(devices, eventFacade, translationProvider, meshnetDeviceHandler) { }

    public override string AutomationId => "DashboardFavoriteDevicesAllDevicesTab";

    public override string Name => TranslationKeys.DashboardOldFavoritePeersTabItemAllDevices.GetValue();

    /// <summary>
    /// Keeps a device only when it is not a placeholder, its peer allows sending files and
    /// HasValidIp passes. A null device fails the property pattern and is excluded.
    /// </summary>
    internal override bool FilterAll(MeshnetDeviceModel device)
        => device is
        {
            IsEmpty: false,
            PeerAllowsSendFiles: true,
        } &&
           device.HasValidIp();

    internal override bool Filter(MeshnetDeviceModel device)
        => FilterAll(device);
}
