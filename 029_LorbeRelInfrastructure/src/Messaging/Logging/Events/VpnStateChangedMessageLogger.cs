/*
 * Wraps the VpnStateChanged handler: it writes a debug line with the new connection state, then
 * hands the notification to the inner handler and returns its task.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Messages.Status;

namespace LorbeRel.Infrastructure.Messaging.Logging.Events;

public class VpnStateChangedMessageLogger : INotificationHandler<VpnStateChanged>
{
    private readonly ILogger _log;
    private readonly INotificationHandler<VpnStateChanged> _handler;

    public VpnStateChangedMessageLogger(INotificationHandler<VpnStateChanged> handler, ILogger<VpnStateChangedMessageLogger> logger)
    {
        _handler = handler;
        _log = logger;
    }

    public Task Handle(VpnStateChanged notification, CancellationToken cancellationToken)
    {
        // Logs null as the state when SourceVpnConnectionState is null.
        _log.LogDebug("VpnStateChanged to {state}", notification.SourceVpnConnectionState?.State);
        return _handler.Handle(notification, cancellationToken);
    }
}
