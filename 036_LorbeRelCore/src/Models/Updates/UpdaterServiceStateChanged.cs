/*
 * Event reporting the updater service's new state as a plain string.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdaterServiceStateChanged : IEvent
{
    public string State { get; }

    public UpdaterServiceStateChanged(string state)
    {
        State = state;
    }
}
