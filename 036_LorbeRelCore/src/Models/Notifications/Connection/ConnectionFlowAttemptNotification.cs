/*
 * Event with no payload of its own; only the base Event fields apply.
 */
namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectionFlowAttemptNotification : Event
{
}
