/*
 * Event holding the intended connection time, kept separately from the base UTC timestamp set at
 * construction.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectionFlowInitiated : Event
{
    public ConnectionFlowInitiated(DateTime connectionIntentTime)
    {
        ConnectionIntentTime = connectionIntentTime;
    }

    public DateTime ConnectionIntentTime { get; }
}
