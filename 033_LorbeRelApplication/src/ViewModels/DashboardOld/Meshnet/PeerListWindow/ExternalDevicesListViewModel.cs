/*
 * Device tab for peers that are not local; its title is read from the translations on each get.
 */
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public class ExternalDevicesListViewModel : BaseDashboardDeviceListViewModel
{
    public ExternalDevicesListViewModel(
        MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler)
        : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
    {
    }

    public override string AutomationId => "DashboardFavoriteDevicesExternalDevicesTab";

    public override string Name => TranslationKeys.DashboardsFavoriteDevicesExternalDevicesTitle.GetValue();

    internal override bool FilterAll(MeshnetDeviceModel device)
    {
        if (device is null)
        {
            return false;
        }

        // Keeps devices that are not local, not empty, allow file sending and have a valid IP. The
        // personal tab differs only in requiring IsLocal, so each device passing the other checks
        // appears in exactly one of the two tabs.
        return !device.IsLocal && !device.IsEmpty && device.PeerAllowsSendFiles && device.HasValidIp();
    }

    internal override bool Filter(MeshnetDeviceModel device)
    {
        // In this tab, Filter applies exactly the same checks as FilterAll.
        return FilterAll(device);
    }
}
