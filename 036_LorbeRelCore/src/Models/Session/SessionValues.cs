/*
 * Pairs a connection id with a connection flow id.
 */
using System;

namespace LorbeRel.Core.Models.Session;

public struct SessionValues
{
    public Guid ConnectionId { get; set; }

    public Guid ConnectionFlowId { get; set; }

    public SessionValues(Guid connectionId, Guid connectionFlowId)
    {
        ConnectionId = connectionId;
        ConnectionFlowId = connectionFlowId;
    }
}
