/*
 * Event recording when a connect intent happened, together with a protocol server count. Every
 * instance is marked as a session starter, and the JSON constructor is the one deserialization
 * binds to.
 */
using System;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class UiConnectionClickNotification : Event
{
    [JsonConstructor]
    public UiConnectionClickNotification(DateTime intentTime, int protocolServerCount)
    {
        IntentTime = intentTime;
        // Set on every path, since the parameterless constructor chains here.
        IsSessionStarter = true;
        ProtocolServerCount = protocolServerCount;
    }

    [Obsolete($"Do not use. Constructor exists for unit testing (AutoFixture) purposes only.")]
    public UiConnectionClickNotification() : this(DateTime.UtcNow, 0)
    {
    }

    public int ProtocolServerCount { get; }

    public DateTime IntentTime { get; }
}
