/*
 * Exception for a connection retry flow that succeeded by rotating servers. It records which
 * server was targeted first. The constructor packs the original server ID, list source and query
 * into AdditionalContent. Type tags it as a known exception.
 */
using System;
using System.Collections.Generic;
using BrareVan.FendaTo.BridaLia.Enums;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Models.Servers;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Core.Errors;

public class ConnectionFlowSavedByServerRotationException : Exception, IAdditionalInfoException, IKnownException
{
    public Dictionary<string, object> AdditionalContent { get; set; }

    public ConnectionFlowSavedByServerRotationException(
        string message,
        int serverID,
        ServerListSource source,
        VpnServerQuery query)
        : base(message)
    {
        // The source is stored as its ToString name rather than the enum value, while the query
        // object is stored as is.
        AdditionalContent = new Dictionary<string, object>()
        {
            { "Original server ID", serverID },
            { "Original server ServerListSource", source.ToString() },
            { "Original server Server query", query },
        };
    }

    public KnownExceptions Type => KnownExceptions.RetryFlowFixedConnectionByRotatingServer;
}
