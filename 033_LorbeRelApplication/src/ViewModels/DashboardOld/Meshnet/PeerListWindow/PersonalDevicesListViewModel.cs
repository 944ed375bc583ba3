/*
 * Device tab for peers marked local; its title is read from the translations on each get.
 */
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public class PersonalDevicesListViewModel : BaseDashboardDeviceListViewModel
{
    public PersonalDevicesListViewModel(
        MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler)
        : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
    {
    }

    public override string AutomationId => "DashboardFavoriteDevicesPersonalDevicesTab";

    public override string Name => TranslationKeys.DashboardsFavoriteDevicesPersonalDevicesTitle.GetValue();

    internal override bool FilterAll(MeshnetDeviceModel device)
    {
        if (device is null)
        {
            return false;
        }

        // Keeps devices that are local, not empty, allow file sending and have a valid IP, and
        // excludes a null device. This is the external tab's filter with the IsLocal check
        // inverted.
        return device.IsLocal && !device.IsEmpty && device.PeerAllowsSendFiles && device.HasValidIp();
    }

    internal override bool Filter(MeshnetDeviceModel device)
    {
        // In this tab, Filter applies exactly the same checks as FilterAll.
        return FilterAll(device);
    }
}
