/*
 * Runs registered handlers for an event by calling each handler's Handle method through
 * reflection, and turns every outcome into a HandlerResult. Execute fans an event out to all
 * resolved handlers at once, while ExecuteRetry re-runs only the handler whose type name an
 * earlier failure recorded.
 */
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace LorbeRel.Application.Services.MessageQueue
{
	public class MessageHandlerExecutor : IMessageHandlerExecutor
	{
		/// <summary>
		/// Retry count attached to every failure result built in InvokeHandler.
		/// </summary>
		private const int RetryCount = 1;

		private readonly IMessageHandlerResolver _handlerResolver;
		private readonly ILogger<MessageHandlerExecutor> _logger;

		public MessageHandlerExecutor(
			IMessageHandlerResolver handlerResolver,
			ILogger<MessageHandlerExecutor> logger)
		{
			_handlerResolver = handlerResolver;
			_logger = logger;
		}

		public async Task<HandlerResult> ExecuteRetry(ActionToRetry action)
		{
			// Compares the recorded handler name with each resolved handler's full type name,
			// ignoring case; the first match wins.
			object? handler = _handlerResolver.Resolve(action.Payload)
				.FirstOrDefault(h =>
					string.Equals(h.GetType().FullName,
						action.HandlerResult.Handler,
						StringComparison.OrdinalIgnoreCase));

			if (handler is null)
			{
				_logger.LogWarning("Could not find a handler {Handler} to retry for event {Event}",
					action.HandlerResult.Handler,
					action.Payload.MessageType);
				return HandlerResult.Ok(); // If we do not have a handler, return ok status so it is removed from the queue
			}

			return await InvokeHandler(handler, action.Payload);
		}

		public async Task<IEnumerable<HandlerResult>> Execute(Event @event)
		{
			IEnumerable<object> handlers = _handlerResolver.Resolve(@event);
			_logger.LogDebug("Handling {Event}", @event.GetType());
			// Handlers run concurrently, and the results keep the order in which the handlers were
			// resolved.
			HandlerResult[] results = await Task.WhenAll(handlers.Select(handler => InvokeHandler(handler, @event)));
			_logger.LogDebug("Finished handling {Event}", @event.GetType());
			return results;
		}

		private async Task<HandlerResult> InvokeHandler(object handler, Event @event)
		{
			try
			{
				// Looks up a public Handle method whose parameter is the event's runtime type; if
				// there is none, the result is a success with no handler attached.
				MethodInfo? handleMethod = handler.GetType().GetMethod("Handle", [@event.GetType()]);
				_logger.LogDebug("Executing {Handler} for {Event}", handler.GetType(), @event.GetType());

				if (handleMethod is null)
				{
					_logger.LogWarning("Method not found in {Handler} for {Event}",
						handler.GetType(),
						@event.GetType());
					return HandlerResult.Ok();
				}

				// Any exception from the lookup, the invocation or the awaited task lands in the
				// catch and yields a failure naming this handler, so it can be retried later.
				await (Task)handleMethod.Invoke(handler, [@event])!;
				_logger.LogDebug("Finished executing {Handler} for {Event}", handler.GetType(), @event.GetType());
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Failed to handle {event} with handler {handler}", @event.GetType(), handler.GetType());
				return HandlerResult.Fail(handler, RetryCount);
			}

			return HandlerResult.Ok(handler);
		}
	}
}
