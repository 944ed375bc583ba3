/*
 * Holds the state behind a Meshnet device details page. SetDevice pushes one device into Title,
 * into the Device property and into each of the three permission child view models, which the
 * constructor attaches to this screen. Unlinking is handed to the injected device handler. The
 * handler is asked to redirect to the main window afterwards. The ParentCrumb and Title setters
 * raise change notifications only when the value actually differs, with Title compared by ordinal
 * string equality.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet;

public class MeshnetDeviceDetailsViewModel : Screen, IBreadcrumb
{
    /// <summary>
    /// Starts from MeshnetDeviceModel.Empty() and is replaced only through SetDevice, since the
    /// setter is private.
    /// </summary>
    private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();
    private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
    private IBreadcrumb _parentCrumb;
    private string _title = string.Empty;

    public MeshnetDeviceModel Device
    {
        get => _device;
        private set => Set(ref _device, value);
    }

    /// <summary>
    /// The constructor fills this array in the order file sharing, traffic routing, remote access,
    /// which differs from the constructor's parameter order.
    /// </summary>
    public MeshnetDeviceDetailsPermissions.MeshnetDevicePermissionsViewModelBase[] Items { get; }

    public IBreadcrumb ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public MeshnetDeviceDetailsViewModel(
        MeshnetDeviceDetailsPermissions.MeshnetDeviceRemoteAccessPermissionsViewModel meshnetRemoteAccessPermission,
        MeshnetDeviceDetailsPermissions.MeshnetDeviceTrafficRoutingPermissionsViewModel meshnetDeviceTrafficRoutingPermissions,
        MeshnetDeviceDetailsPermissions.MeshnetDeviceFileSharingPermissionsViewModel meshnetDeviceFileSharingPermissions,
        IMeshnetDeviceHandler meshnetDeviceHandler)
    {
        Items = new MeshnetDeviceDetailsPermissions.MeshnetDevicePermissionsViewModelBase[]
        {
            meshnetDeviceFileSharingPermissions,
            meshnetDeviceTrafficRoutingPermissions,
            meshnetRemoteAccessPermission,
        };

        // ConductWith is Caliburn.Micro's helper that ties each child's activation, deactivation
        // and closing to this screen, so the children follow the details page's lifecycle.
        Items.ForEach(x => x.ConductWith(this));
        _meshnetDeviceHandler = meshnetDeviceHandler;
    }

    public async Task UnlinkDevice()
    {
        // Passing redirectToMainWindow true means the handler publishes ShowMeshnetMainWindow, but
        // only after the user confirms and the deletion succeeds.
        await _meshnetDeviceHandler.UnlinkDevice(Device, redirectToMainWindow: true);
    }

    public void SetDevice(MeshnetDeviceModel device)
    {
        // Title is set first, then Device, then every child gets the same device instance, so the
        // page and its permission sections always describe one device.
        Title = device.DeviceDisplayName;
        Device = device;
        Items.ForEach(x => x.Device = device);
    }
}
