/*
 * Retries stored failed actions. It loads them from the repository and reruns each one through the
 * handler executor. Actions that succeed or have run out of retries are deleted, and the rest are
 * saved back with a higher retry count. The AsyncLock keeps two Process calls from working on the
 * stored actions at the same time, while within one pass all actions are retried concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.MessageQueue
{
    public class MessageRetryProcessor : IMessageRetryProcessor
    {
        private readonly IActionsStoreRepository _failedActionsRepository;
        private readonly IMessageHandlerExecutor _handlerExecutor;
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Serializes whole Process passes, so a second caller waits until the current pass has
        /// finished.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();

        public MessageRetryProcessor(IActionsStoreRepository failedActionsRepository,
            IMessageHandlerExecutor handlerExecutor)
        {
            _failedActionsRepository = failedActionsRepository;
            _handlerExecutor = handlerExecutor;
        }

        public async Task Process()
        {
            using (await _lock.LockAsync())
            {
                List<ActionToRetry> actionsToRetry = await _failedActionsRepository.GetActions();
                // WhenAll waits for every retry. An exception from any of them surfaces after all
                // complete, and the using block still releases the lock.
                await Task.WhenAll(actionsToRetry.Select(HandleRetry));
            }
        }

        private async Task HandleRetry(ActionToRetry actionToRetry)
        {
            HandlerResult retryResult = await _handlerExecutor.ExecuteRetry(actionToRetry);
            if (!retryResult.Succeeded)
            {
                await HandleFailure(actionToRetry, retryResult);
            }
            else
            {
                await HandleSuccess(actionToRetry);
            }
        }

        private async Task HandleSuccess(ActionToRetry actionToRetry)
        {
            await _failedActionsRepository.RemoveAction(actionToRetry.Guid);
        }

        private async Task HandleFailure(ActionToRetry actionToRetry, HandlerResult handlerResult)
        {
            // Stores this attempt's result, so the saved action and the log lines name the handler
            // from the latest failure.
            actionToRetry.HandlerResult = handlerResult;
            // The count is raised before CanRetry is read, so the attempt that just failed counts
            // toward the limit.
            actionToRetry.IncreaseRetryCount();

            _logger.Debug("Handler {handler} did not execute successfully",
                actionToRetry.HandlerResult.Handler);

            if (actionToRetry.CanRetry)
            {
                // Upsert overwrites the stored entry, so the next pass sees the new count and
                // result.
                await _failedActionsRepository.UpsertAction(actionToRetry);
                _logger.Debug("Handler {handler} failed for event {event} and will be retried",
                    actionToRetry.HandlerResult.Handler,
                    actionToRetry.Payload.GetType());
            }
            else
            {
                // Actions that can no longer be retried are deleted, and their failure is only
                // logged at Debug level.
                await _failedActionsRepository.RemoveAction(actionToRetry.Guid);
                _logger.Debug("Handler {handler} failed for event {event} and will not be retried",
                    actionToRetry.HandlerResult.Handler,
                    actionToRetry.Payload.GetType());
            }
        }
    }
}
