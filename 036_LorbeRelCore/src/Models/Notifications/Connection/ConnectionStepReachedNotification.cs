namespace LorbeRel.Core.Models.Notifications.Connection;

/// <summary>
/// Messaging-bus event for a step a connection attempt reached; the step is the analytics name
/// of a ConnectionStepType.
/// </summary>
public class ConnectionStepReachedNotification : Event
{
    public ConnectionStepReachedNotification(string step)
    {
        Step = step;
    }

    public string Step { get; }
}
