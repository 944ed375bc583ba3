/*
 * Retries the actions stored after handler failures. Under an async lock it loads every stored
 * action and retries all of them concurrently through the executor. A successful retry removes the
 * action. A failed retry records the new result and raises the retry count. The action is then
 * either written back for a later pass or removed once CanRetry is false, so given-up actions
 * leave the store.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.Services.MessageQueue;

public class MessageRetryProcessor : IMessageRetryProcessor
{
    private readonly IActionsStoreRepository _failedActionsRepository;
    private readonly IMessageHandlerExecutor _handlerExecutor;
    private readonly ILogger<MessageRetryProcessor> _logger;
    /// <summary>
    /// Serializes Process calls, so overlapping passes cannot load and retry the same stored
    /// actions at the same time.
    /// </summary>
    private readonly AsyncLock _lock = new();

    public MessageRetryProcessor(IActionsStoreRepository failedActionsRepository,
        IMessageHandlerExecutor handlerExecutor,
        ILogger<MessageRetryProcessor> logger)
    {
        _failedActionsRepository = failedActionsRepository;
        _handlerExecutor = handlerExecutor;
        _logger = logger;
    }

    public async Task Process()
    {
        // No cancellation, so a second caller waits until the running pass finishes.
        using var _ = await _lock.LockAsync(CancellationToken.None);
        var failedActions = await _failedActionsRepository.GetActions();
        // Task.WhenAll waits for every retry to finish; if any retry throws, the returned task
        // faults after all of them complete.
        await Task.WhenAll(failedActions.Select(HandleRetry));
    }

    private async Task HandleRetry(ActionToRetry actionToRetry)
    {
        var retryResult = await _handlerExecutor.ExecuteRetry(actionToRetry);

        if (!retryResult.Succeeded)
        {
            await HandleFailure(actionToRetry, retryResult);
            return;
        }

        await HandleSuccess(actionToRetry);
    }

    private async Task HandleSuccess(ActionToRetry actionToRetry)
    {
        await _failedActionsRepository.RemoveAction(actionToRetry.Guid);
    }

    private async Task HandleFailure(ActionToRetry actionToRetry, HandlerResult handlerResult)
    {
        // Replaced before logging and storing, so both the log and the stored action name the
        // latest failed handler result.
        actionToRetry.HandlerResult = handlerResult;
        actionToRetry.IncreaseRetryCount();

        _logger.LogDebug("Handler {Handler} did not execute successfully", actionToRetry.HandlerResult.Handler);

        // CanRetry is read after the increment, so the attempt just made counts toward the limit.
        if (actionToRetry.CanRetry)
        {
            await _failedActionsRepository.UpsertAction(actionToRetry);
            _logger.LogDebug("Handler {Handler} failed for event {Event} and will be retried", actionToRetry.HandlerResult.Handler, actionToRetry.Payload.GetType());
        }
        else
        {
            await _failedActionsRepository.RemoveAction(actionToRetry.Guid);
            _logger.LogDebug("Handler {Handler} failed for event {Event} and will not be retried", actionToRetry.HandlerResult.Handler, actionToRetry.Payload.GetType());
        }
    }
}
