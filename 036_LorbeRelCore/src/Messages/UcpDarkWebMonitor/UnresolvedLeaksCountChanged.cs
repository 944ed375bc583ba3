/*
 * Readonly struct event holding the new unresolved leak count, fixed at construction, unlike
 * mutable sibling events.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.UcpDarkWebMonitor;

public readonly struct UnresolvedLeaksCountChanged(int newUnresolvedLeaksCount) : IBaseEvent
{
    public int NewUnresolvedLeaksCount { get; } = newUnresolvedLeaksCount;
}
