using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Messages;

/// <param name="deviceIp">Device IP address.</param>
/// <param name="deviceDisplayName">Device custom name.</param>
public readonly struct ShowFileSharingDialog(string deviceIp, string deviceDisplayName) : IBaseEvent
{
    /// <summary>
    /// Carries both values so the dialog can be titled without looking the device up again.
    /// </summary>
    public string DeviceIp { get; } = deviceIp;

    public string DeviceDisplayName { get; } = deviceDisplayName;
}
