/*
 * Event struct carrying the new enabled state of file sharing.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public readonly struct FileSharingEnabledChanged(bool isEnabled) : IBaseEvent
{
    public bool IsEnabled { get; } = isEnabled;
}
