/*
 * Runs every handler for an event through the executor and records each failed result in the
 * actions store as an action to retry. Successful results are not stored.
 */
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Services.MessageQueue;

public class MessageProcessor : IMessageProcessor
{
    private readonly IActionsStoreRepository _failedActionsRepository;
    private readonly IMessageHandlerExecutor _handlerExecutor;

    public MessageProcessor(IActionsStoreRepository failedActionsRepository, IMessageHandlerExecutor handlerExecutor)
    {
        _failedActionsRepository = failedActionsRepository;
        _handlerExecutor = handlerExecutor;
    }

    public async Task Enqueue(Event @event)
    {
        var results = await _handlerExecutor.Execute(@event);
        foreach (var result in results)
        {
            // Each failing handler gets its own stored entry carrying the same event, so one event
            // with two failing handlers produces two actions.
            if (!result.Succeeded)
            {
                var failedAction = new ActionToRetry { Payload = @event, HandlerResult = result };
                // Incremented before storing, so the stored action already counts this first
                // failed attempt.
                failedAction.IncreaseRetryCount();
                await _failedActionsRepository.UpsertAction(failedAction);
            }
        }
    }
}
