/*
 * Base for bus events. Each instance records its concrete type's assembly-qualified name and a UTC
 * creation time. Session ids stay Guid.Empty until assigned.
 */
using System;

namespace LorbeRel.Core.Models.Notifications;

public abstract class Event
{
    protected Event()
    {
        MessageType = GetType().AssemblyQualifiedName;
        Timestamp = DateTime.UtcNow;
        IsSessionStarter = false;
    }

    public string MessageType { get; private set; }
    public DateTime Timestamp { get; set; }
    public Guid SessionId { get; set; }
    public Guid ConnectionSessionId { get; set; }
    public bool IsSessionStarter { get; protected set; }
}
