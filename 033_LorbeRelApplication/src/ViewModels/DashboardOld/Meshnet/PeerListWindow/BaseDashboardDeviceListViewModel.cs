/*
 * Shared base for the dashboard device tabs. It exposes filter and sort delegates built from its
 * own methods and forwards selection changes to the device list's selection count.
 */
using System;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow;

public abstract class BaseDashboardDeviceListViewModel : DeviceListViewModel
{
    public Predicate<object> DeviceFilter { get; }
    public Func<object, object, int> DeviceSort { get; }

    protected BaseDashboardDeviceListViewModel(
        MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler)
        : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
    {
        DeviceFilter = FilterDevices;
        DeviceSort = SortDevices;
    }

    /// <summary>
    /// These tabs read their names from the translations on every get, so they follow the language
    /// by themselves; a name set here is not kept.
    /// </summary>
    public override string Name { set { } }

    public void SelectionChanged()
    {
        Devices.CountSelected();
    }

    private int SortDevices(object x, object y)
    {
        // A pair where either side is not a device model compares as equal (0).
        if (x is not MeshnetDeviceModel left || y is not MeshnetDeviceModel right)
        {
            return 0;
        }

        // Devices sort by MagicDns, ignoring case, using the invariant culture, so "a.x" comes
        // before "B.x". A null MagicDns sorts first.
        return string.Compare(left.MagicDns, right.MagicDns, StringComparison.InvariantCultureIgnoreCase);
    }

    private bool FilterDevices(object o)
    {
        // Non-device objects are filtered out, and each device goes through the subclass's Filter.
        return o is MeshnetDeviceModel m && Filter(m);
    }
}
