/*
 * Executes all handlers for an event and records each failed handler as an action to retry.
 * Successful results are skipped. Every failure becomes an ActionToRetry that holds the event and
 * that handler's result. Its retry count is increased once before it is upserted into the actions
 * store.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Core.Services.MessageQueue;

public class MessageProcessor : IMessageProcessor
{
    private readonly IActionsStoreRepository _failedActionsRepository;
    private readonly IMessageHandlerExecutor _handlerExecutor;

    public MessageProcessor(
        IActionsStoreRepository failedActionsRepository,
        IMessageHandlerExecutor handlerExecutor)
    {
        _failedActionsRepository = failedActionsRepository;
        _handlerExecutor = handlerExecutor;
    }

    public async Task Enqueue(Event @event)
    {
        var handlerResults = (await _handlerExecutor.Execute(@event));

        foreach (var result in handlerResults)
        {
            if (result.Succeeded)
            {
                continue;
            }

            var action = new ActionToRetry
            {
                Payload = @event,
                HandlerResult = result
            };

            action.IncreaseRetryCount();
            await _failedActionsRepository.UpsertAction(action);
        }
    }
}
