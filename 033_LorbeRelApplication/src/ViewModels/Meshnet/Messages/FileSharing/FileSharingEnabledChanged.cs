/*
 * An immutable event that carries whether file sharing is now enabled. The readonly struct and
 * get-only property fix IsEnabled at construction.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    public readonly struct FileSharingEnabledChanged : IEvent
    {
        public FileSharingEnabledChanged(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
