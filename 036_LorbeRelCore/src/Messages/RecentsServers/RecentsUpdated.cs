/*
 * Event holding an array of Recent entries; the array reference is stored as passed, with no copy
 * or null check.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Core.Messages.RecentsServers;

public sealed class RecentsUpdated : IBaseEvent
{
    public RecentsUpdated(Recent[] recents)
    {
        Recents = recents;
    }

    public Recent[] Recents { get; }
}
