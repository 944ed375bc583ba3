/*
 * UI and app event naming a device by IP and display name for a file preview; it holds no file
 * list.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    public readonly struct FileSharingPreviewFiles : IUiEvent, IEvent
    {
        public string DeviceIp { get; }

        public string DeviceDisplayName { get; }

        public FileSharingPreviewFiles(string deviceIp, string deviceDisplayName)
        {
            DeviceIp = deviceIp;
            DeviceDisplayName = deviceDisplayName;
        }
    }
}
