/*
 * UI event asking that one device, found by IP, be marked as having an updated drop area.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    public readonly struct ResetSendButtonState : IUiEvent
    {
        public string DeviceIp { get; }

        public ResetSendButtonState(string deviceIp) => DeviceIp = deviceIp;
    }
}
