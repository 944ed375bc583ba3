/*
 * IEvent carrying the name of the connection step that was reached.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class ConnectionStepReached : IEvent
{
    public string Step { get; }

    public ConnectionStepReached(string step)
    {
        Step = step;
    }
}
