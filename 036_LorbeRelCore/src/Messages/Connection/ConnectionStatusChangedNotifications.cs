/*
 * MediatR notifications that report a VPN connection's server, state, duration, connection id and
 * optional provider version. An abstract base stores those five values read-only. Three sealed
 * subclasses pass their arguments straight to it, so handlers can subscribe by concrete type while
 * reading the same payload. The error notification adds error details; most are read-only, but Log
 * and LeakFixInProgress have public setters and can change after construction.
 */
using System;
using MediatR;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Messages.Connection;

public abstract class AbstractVpnConnectionStatusChangedNotification : INotification
{
    /// <summary>
    /// vpnProviderVersion defaults to null, so VPNProviderVersion is null, not empty, whenever a
    /// caller omits it.
    /// </summary>
    protected AbstractVpnConnectionStatusChangedNotification(ServerDescription server, VpnState state, TimeSpan vpnConnectionDuration, Guid connectionId, string vpnProviderVersion = null)
    {
        ServerDescription = server;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
        ConnectionId = connectionId;
        VPNProviderVersion = vpnProviderVersion;
    }

    public Guid ConnectionId { get; }
    public ServerDescription ServerDescription { get; }
    public VpnState State { get; }
    public TimeSpan VpnConnectionDuration { get; }
    public string VPNProviderVersion { get; }
}

public sealed class VpnConnectionServiceStatusChangedNotification : AbstractVpnConnectionStatusChangedNotification
{
    /// <summary>
    /// The duration arrives as lastStatusDuration and is exposed as VpnConnectionDuration; the next
    /// class does the same.
    /// </summary>
    public VpnConnectionServiceStatusChangedNotification(ServerDescription serverDescription, VpnState state,
        TimeSpan lastStatusDuration, Guid connectionId, string vpnProviderVersion = null)
        : base(serverDescription, state, lastStatusDuration, connectionId, vpnProviderVersion) { }
}

public sealed class VpnConnectionStatusChangedNotification : AbstractVpnConnectionStatusChangedNotification
{
    public VpnConnectionStatusChangedNotification(ServerDescription serverDescription, VpnState state,
        TimeSpan lastStatusDuration, Guid connectionId, string vpnProviderVersion = null)
        : base(serverDescription, state, lastStatusDuration, connectionId, vpnProviderVersion) { }
}

public sealed class VpnManagerErrorOccurredNotification : AbstractVpnConnectionStatusChangedNotification
{
    /// <summary>
    /// innerError defaults to an empty string, while vpnProviderVersion and log default to null, so
    /// these text fields may hold either.
    /// </summary>
    public VpnManagerErrorOccurredNotification(
            VpnErrorType error,
            string errorMessage,
            string vpnType,
            ServerDescription server,
            VpnState state,
            TimeSpan vpnConnectionDuration,
            Guid connectionId,
            string vpnProviderVersion = null,
            string innerError = "",
            string log = null,
            bool leakFixInProgress = false)
        : base(server, state, vpnConnectionDuration, connectionId, vpnProviderVersion)
    {
        Error = error;
        ErrorMessage = errorMessage;
        VpnType = vpnType;
        InnerError = innerError;
        Log = log;
        LeakFixInProgress = leakFixInProgress;
    }

    /// <summary>
    /// Short form: VpnType becomes the literal "unknown", and provider version, inner error, log
    /// and leak flag take the full constructor's defaults.
    /// </summary>
    public VpnManagerErrorOccurredNotification(
        VpnErrorType error,
        string errorMessage,
        ServerDescription server,
        VpnState state,
        TimeSpan vpnConnectionDuration,
        Guid connectionId)
        : this(error, errorMessage, "unknown", server, state, vpnConnectionDuration, connectionId)
    {
    }

    public VpnErrorType Error { get; }
    public string ErrorMessage { get; }
    public string InnerError { get; }
    public bool LeakFixInProgress { get; set; }
    public string Log { get; set; }
    public string VpnType { get; }
}
