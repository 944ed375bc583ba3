using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.Meshnet;

/// <summary>
/// Target screens a device action can lead to.
/// </summary>
public enum NavigationType
{
    FileShare,
    DeviceLinking,
    DevicePermissions
}

/// <summary>
/// Interface that is used for everything related to actions performed to <see cref="MeshnetDeviceModel"/>
/// </summary>
public interface IMeshnetDeviceHandler
{
    /// <summary>
    /// Asynchronously unlinks a <see cref="MeshnetDeviceModel"/>.
    /// </summary>
    /// <param name="device">The device to remove.</param>
    /// <param name="redirectToMainWindow">if this is true the user will be redirected to main Interface</param>
    Task UnlinkDevice(MeshnetDeviceModel device, bool redirectToMainWindow);

    /// <summary>
    /// Asynchronously shows the details of a specified device.
    /// </summary>
    /// <param name="device">The device to show details for.</param>
    Task ShowDeviceDetails(MeshnetDeviceModel device);

    /// <summary>
    /// Asynchronously shows the nickname popUp for a specified device
    /// </summary>
    /// <param name="device">The device to change nickname for.</param>
    Task ShowMeshnetDeviceRenameForm(MeshnetDeviceModel device);
}
