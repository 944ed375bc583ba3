/*
 * Wraps the mediator's notification publishing so every handler for a notification is started
 * together and awaited as one task. Exceptions from handlers are logged and not rethrown, so a
 * caller that publishes never sees a handler failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Messaging;

public class CustomMediator : Mediator
{
    private readonly ILogger<CustomMediator> _logger;

    public CustomMediator(IServiceProvider serviceProvider, ILogger<CustomMediator> logger) : base(serviceProvider)
    {
        _logger = logger;
    }
    
    protected override async Task PublishCore(
        IEnumerable<NotificationHandlerExecutor> allHandlers,
        INotification notification,
        CancellationToken cancellationToken)
    {
        try
        {
            // Select runs Publish for each handler while Task.WhenAll enumerates, so a
            // cancellation check that throws there also lands in the catch below; WhenAll rethrows
            // only its first fault.
            await Task.WhenAll(allHandlers.Select(handler => Publish(notification, cancellationToken, handler.HandlerCallback))).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("{notif} notification handling was canceled", notification);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Could not publish message");
        }
    }

    private Task Publish(INotification notification, CancellationToken cancellationToken, Func<INotification, CancellationToken, Task> handler)
    {
        // A token that is already cancelled stops the handler from being invoked at all.
        cancellationToken.ThrowIfCancellationRequested();
        return handler(notification, cancellationToken);
    }
}
