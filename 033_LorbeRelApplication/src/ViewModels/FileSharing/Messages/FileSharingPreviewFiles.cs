/*
 * Immutable event value holding a device's IP string and display name.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Messages;

public readonly struct FileSharingPreviewFiles(string deviceIp, string deviceDisplayName) : IBaseEvent
{
    public string DeviceIp { get; } = deviceIp;

    public string DeviceDisplayName { get; } = deviceDisplayName;
}
