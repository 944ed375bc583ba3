/*
 * Mutable struct event carrying the new active breach count; each copy is independent.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DarkWebMonitor;

public struct ActiveBreachCountChanged(int newActiveBreachCount) : IBaseEvent
{
    public int NewActiveBreachCount { get; set; } = newActiveBreachCount;
}
