/*
 * Runs the handlers that the resolver returns for an event and turns each outcome into a
 * HandlerResult. Execute invokes every resolved handler concurrently and returns one result per
 * handler. ExecuteRetry resolves handlers again for a stored action and reruns only the one whose
 * full type name matches the recorded handler. Each handler's Handle method is found by reflection
 * and awaited, and any exception becomes a failed result that carries the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.MessageQueue;

public class MessageHandlerExecutor : IMessageHandlerExecutor
{
    private readonly IMessageHandlerResolver _handlerResolver;
    /// <summary>
    /// Retry count attached to every failed result built in InvokeHandler.
    /// </summary>
    private const int RetryCount = 1;
    private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    public MessageHandlerExecutor(IMessageHandlerResolver handlerResolver)
    {
        _handlerResolver = handlerResolver;
    }

    public async Task<HandlerResult> ExecuteRetry(ActionToRetry action)
    {
        var handlers = _handlerResolver.Resolve(action.Payload);
        // Matching ignores case but compares the whole namespace-qualified type name, so only that
        // one class among the resolved handlers is retried.
        var handler = handlers.FirstOrDefault(h =>
            string.Equals(h.GetType().FullName, action.HandlerResult.Handler, StringComparison.OrdinalIgnoreCase));

        // A missing handler yields Ok with no handler, so the stored action is treated as
        // succeeded rather than failing again.
        if (handler == null)
        {
            _logger.Warn("Could not find a handler {handler} to retry for event {event}", action.HandlerResult.Handler, action.Payload.MessageType);
            return HandlerResult.Ok();
        }

        return await InvokeHandler(handler, action.Payload);
    }

    public async Task<IEnumerable<HandlerResult>> Execute(Event @event)
    {
        var handlers = _handlerResolver.Resolve(@event);

        _logger.Debug("Handling {event}", @event.GetType());

        var results = await Task.WhenAll(handlers.Select(handler => InvokeHandler(handler, @event)));

        _logger.Debug("Finished handling {event}", @event.GetType());

        return results;
    }

    private async Task<HandlerResult> InvokeHandler(object handler, Event @event)
    {
        try
        {
            var type = handler.GetType();
            // Looks up the Handle overload for the event's runtime type; when none is found, the
            // handler is skipped with Ok instead of failing.
            var method = type.GetMethod(nameof(IHandleMessage<Event>.Handle), new[] { @event.GetType() });

            _logger.Debug("Executing {handler} for {event}", type, @event.GetType());

            if (method == null)
            {
                _logger.Warn("Method not found in {handler} for {event}", type, @event.GetType());
                return HandlerResult.Ok();
            }

            // Any exception from Invoke, from the Task cast or from the awaited handler lands in
            // the catch below.
            await (Task)method.Invoke(handler, new object[] { @event });

            _logger.Debug("Finished executing {handler} for {event}", type, @event.GetType());
        }
        catch (Exception e)
        {
            _logger.Error("Failed to handle {event} with handler {handler}", e, @event.GetType(), handler.GetType());

            return HandlerResult.Fail(handler, RetryCount);
        }

        return HandlerResult.Ok(handler);
    }
}
