/*
 * Event struct carrying whether the Meshnet Windows context menu option is enabled.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Messages.FileSharing;

public readonly struct MeshnetWindowsContextMenuEnabledChanged(bool isEnabled) : IBaseEvent
{
    public bool IsEnabled { get; } = isEnabled;
}
