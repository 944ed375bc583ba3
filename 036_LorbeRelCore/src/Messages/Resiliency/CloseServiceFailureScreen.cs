/*
 * Mutable struct event with one flag; its public setter changes only the copy it is called on,
 * since struct copies are independent.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Resiliency;

public struct CloseServiceFailureScreen : IBaseEvent
{
    public CloseServiceFailureScreen(bool allowBackgroundProcesses)
    {
        AllowBackgroundProcesses = allowBackgroundProcesses;
    }

    public bool AllowBackgroundProcesses { get; set; }
}
