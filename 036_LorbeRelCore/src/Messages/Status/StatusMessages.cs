/*
 * Status-related events, all implementing the IBaseEvent alias from the messaging interfaces
 * namespace rather than BrareVan's. Four classes carry no data; the other three hold a pause
 * duration with a reconnect flag, a service status, or a VPN connection state.
 */
using System;
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Messages.Status;

public sealed class CancelConnection : IBaseEvent
{
}

public sealed class DisconnectAttempt : IBaseEvent
{
}

public sealed class PauseAborted : IBaseEvent
{
}

public sealed class PauseConnection : IBaseEvent
{
    /// <summary>
    /// reconnectPause defaults to false, so a caller passing only a duration gets an ordinary
    /// pause; the duration is stored unchecked, so zero or negative spans are not rejected here.
    /// </summary>
    public PauseConnection(TimeSpan duration, bool reconnectPause = false)
    {
        Duration = duration;
        ReconnectPause = reconnectPause;
    }

    public TimeSpan Duration { get; }

    public bool ReconnectPause { get; }
}

public sealed class ResetServerName : IBaseEvent
{
}

public sealed class ServiceRunningStatus : IBaseEvent
{
    public ServiceRunningStatus(ServiceStatus status)
    {
        Status = status;
    }

    public ServiceStatus Status { get; }
}

public sealed class VpnStateChanged : IBaseEvent
{
    public VpnStateChanged(VpnConnectionState sourceVpnConnectionState)
    {
        SourceVpnConnectionState = sourceVpnConnectionState;
    }

    public VpnConnectionState SourceVpnConnectionState { get; }
}
