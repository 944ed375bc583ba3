/*
 * Event with no payload of its own; it carries only the base Event fields.
 */
namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class AutoConnectOnTrustedWifiDisconnectNotification : Event
{
}
