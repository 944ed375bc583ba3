/*
 * Backs one tab of a meshnet device list, with subclasses choosing which devices belong through
 * two predicates. FilterAll drives the Count and IsEmpty properties, which are recomputed on every
 * CollectionChanged of the device list. Filter feeds UntypedFilter, which is exposed as an
 * object-typed delegate next to UntypedSort. Device actions are forwarded to the event facade or
 * IMeshnetDeviceHandler, often with an analytics message first. Dispose must be called to drop the
 * collection and language-change subscriptions taken in the constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Messages;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists;

public abstract class DeviceListViewModel : Screen, ITabItem
{
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private bool _showIcon;
    private int _count;
    private IconTypes _iconType;
    private bool _isEmpty;

    public abstract string AutomationId { get; }

    public abstract string Name { get; set; }

    public bool ShowIcon
    {
        get => _showIcon;
        set
        {
            if (_showIcon == value)
            {
                return;
            }

            _showIcon = value;
            NotifyOfPropertyChange();
        }
    }

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsEmpty
    {
        get => _isEmpty;
        set
        {
            if (_isEmpty == value)
            {
                return;
            }

            _isEmpty = value;
            NotifyOfPropertyChange();
        }
    }

    public int Count
    {
        get => _count;
        set
        {
            if (_count == value)
            {
                return;
            }

            _count = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetDeviceModelList Devices { get; }

    public Func<object, object, int> UntypedSort { get; }

    public Predicate<object> UntypedFilter { get; }

    protected DeviceListViewModel(MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDeviceHandler meshnetDeviceHandler)
    {
        Devices = devices;
        Devices.CollectionChanged += OnCollectionChanged;
        // Initial emptiness uses FilterAll, the same rule OnCollectionChanged applies later, so
        // both agree on what counts as a member.
        IsEmpty = !Devices.Any(FilterAll);
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        _meshnetDeviceHandler = meshnetDeviceHandler;

        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);

        // The method groups are wrapped once here, so the get-only properties always return the
        // same delegate instances with object parameters.
        UntypedSort = DeviceSort;
        UntypedFilter = DeviceFilter;
    }

    private int DeviceSort(object x, object y)
    {
        // Nulls and anything that is not a MeshnetDeviceModel compare as equal (0).
        if (x is null || y is null || x is not MeshnetDeviceModel xDevice || y is not MeshnetDeviceModel yDevice)
        {
            return 0;
        }

        // Placeholder entries (IsEmpty) go after real devices. An empty x yields 1, and a real x
        // against an empty y yields -1. Two real devices order by MagicDns, so "alpha" comes
        // before "beta".
        if (xDevice.IsEmpty)
        {
            return 1;
        }

        return !yDevice.IsEmpty ? xDevice.MagicDns.CompareTo(yDevice.MagicDns) : -1;
    }

    private bool DeviceFilter(object o)
    {
        // Empty placeholder models always pass, and real devices pass only when the subclass's
        // Filter accepts them. Any other object is rejected.
        return o is MeshnetDeviceModel { IsEmpty: true } || o is MeshnetDeviceModel { IsEmpty: false } model && Filter(model);
    }

    /// <summary>
    /// Membership rule for counting; it alone decides Count and IsEmpty.
    /// </summary>
    internal abstract bool FilterAll(MeshnetDeviceModel device);

    /// <summary>
    /// Visibility rule, applied through UntypedFilter to non-placeholder devices only.
    /// </summary>
    internal abstract bool Filter(MeshnetDeviceModel device);

    private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Runs on every change to the list, so Count reflects FilterAll over the whole list.
        // IsEmpty follows it, so zero matches sets IsEmpty to true.
        Count = Devices.Count(FilterAll);
        Devices.CountSelected();
        IsEmpty = Count == 0;
    }

    public async Task SetupDeviceDetails(MeshnetDeviceModel device)
    {
        // A null device is ignored. Otherwise the click analytics is awaited before the details
        // view is requested, which keeps that order.
        if (device is not null)
        {
            await _eventFacade.PublishAsync(new DeviceDetailsClicked());
            await _eventFacade.PublishAsync(new ShowMeshnetDeviceDetails(device));
        }
    }

    public async Task InviteDevice()
    {
        // The analytics publish is not awaited, so the modal request below does not wait on it.
        _eventFacade.PublishAsync(new MeshnetDevicesListInviteDeviceButtonClicked()).SafeIgnore();
        await _eventFacade.PublishAsync(new ShowMeshnetInviteModal());
    }

    public async Task UnlinkDevice(MeshnetDeviceModel device)
    {
        await _meshnetDeviceHandler.UnlinkDevice(device, false);
    }

    public async Task RenameDevice(MeshnetDeviceModel device)
    {
        _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "rename_device", "meshnet_screen"))
            .SafeIgnore();

        await _meshnetDeviceHandler.ShowMeshnetDeviceRenameForm(device);
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        // Raising a change for Name makes bindings read it again after a language switch.
        NotifyOfPropertyChange(nameof(Name));
    }

    public void Dispose()
    {
        // Undoes both subscriptions made in the constructor. Without this, the device list and the
        // translation provider keep references to this view model through their handlers.
        Devices.CollectionChanged -= OnCollectionChanged;
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
    }
}
