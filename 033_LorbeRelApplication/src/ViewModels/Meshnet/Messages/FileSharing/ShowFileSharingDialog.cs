/*
 * UI event naming the device whose file-sharing dialog should open and the transfers tab to show
 * first.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    public readonly struct ShowFileSharingDialog : IUiEvent
    {
        public ShowFileSharingDialog(string deviceIp, string deviceDisplayName, MeshnetFileSharingTransfersTabs activeTab)
        {
            DeviceIp = deviceIp;
            DeviceDisplayName = deviceDisplayName;
            ActiveTab = activeTab;
        }

        /// <summary>
        /// Callers that give no tab get the FileSharing tab.
        /// </summary>
        public ShowFileSharingDialog(string deviceIp, string deviceDisplayName)
            : this(deviceIp, deviceDisplayName, MeshnetFileSharingTransfersTabs.FileSharing)
        {
        }

        public string DeviceIp { get; }

        public string DeviceDisplayName { get; }

        public MeshnetFileSharingTransfersTabs ActiveTab { get; }
    }
}
