/*
 * Runs stored actions by reflection, where each action names an assembly-qualified type, a
 * non-public instance method on it returning Task<bool>, and a payload passed as that method's
 * only argument. Enqueue runs a new action and, at the same time, a sweep that retries every
 * action kept in the repository. A new action that fails is stored only if it allows retries. In
 * the sweep each stored action is counted and retried, then removed once it succeeds or reaches
 * its retry limit, or stored again with its new count. The AsyncLock lets only one sweep run at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.MessageQueue;

namespace LorbeRel.Application.Core.Services.MessageQueue
{
    public class MessageActionsRunner : IMessageActionsRunner
    {
        /// <summary>
        /// Guards only ProcessAll, so overlapping Enqueue calls queue their sweeps one after
        /// another, while their own actions still run at once.
        /// </summary>
        private readonly AsyncLock _lock = new AsyncLock();
        private readonly IActionsStoreRepository _failedActionsRepository;
        /// <summary>
        /// Given the type named by an action, returns the instance on which its method is invoked.
        /// </summary>
        private readonly Func<Type, object> _typeResolveFunc;

        public MessageActionsRunner(IActionsStoreRepository failedActionsRepository, Func<Type, object> typeResolveFunc)
        {
            _failedActionsRepository = failedActionsRepository;
            _typeResolveFunc = typeResolveFunc;
        }

        /// <summary>
        /// The returned task completes when both the new action and the sweep have finished;
        /// repository exceptions from either still reach the caller.
        /// </summary>
        public async Task Enqueue(ActionToExecuteObject task)
        {
            // parallel one time execution
            await Task.WhenAll(ProcessAll(), ProcessOrQueue(task));
        }

        private async Task ProcessOrQueue(ActionToExecuteObject task)
        {
            // Stays false when the type or method cannot be resolved or the action throws, so each
            // of those cases counts as a failed attempt.
            bool taskResult = false;
            try
            {
                Task<bool> resolvedTask = ResolveActionTask(task);
                if (resolvedTask != null)
                {
                    taskResult = await resolvedTask;
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            // A MaxRetryAttemptCount of zero or less drops the action after this single try;
            // otherwise it is stored with its retry count unchanged.
            if (!taskResult && task.MaxRetryAttemptCount > 0)
            {
                await UpsertFailedQueue(task);
            }
        }

        private async Task UpsertFailedQueue(ActionToExecuteObject task)
        {
            await _failedActionsRepository.UpsertAction(task);
        }

        private async Task RemoveActionFromQueue(ActionToExecuteObject task)
        {
            await _failedActionsRepository.RemoveAction(task.Guid);
        }

        private async Task ProcessAll()
        {
            using (await _lock.LockAsync())
            {
                IEnumerable<ActionToExecuteObject> failedTasks = await _failedActionsRepository.GetActions();
                var tasksToRunImmediate = new List<Task>();
                // The sequence is copied to a list before the tasks start, so the loop does not
                // depend on the repository while the tasks upsert or remove items.
                foreach (ActionToExecuteObject task in failedTasks.ToList())
                {
                    // Each stored action is retried on the thread pool, in parallel with the
                    // others.
                    tasksToRunImmediate.Add(Task.Run(async () =>
                    {
                        bool taskResult = false;
                        try
                        {
                            // The attempt is counted before it runs, so if the count reaches
                            // MaxRetryAttemptCount here, a failure removes the action instead of
                            // storing it again.
                            task.IncreaseRetryCount();
                            Task<bool> resolvedTask = ResolveActionTask(task);
                            if (resolvedTask != null)
                            {
                                taskResult = await resolvedTask;
                            }
                        }
                        catch (Exception)
                        {
                            // do nothing
                        }
                        finally
                        {
                            // Success or an exhausted count ends the action; otherwise it is
                            // written back with its raised count for the next sweep.
                            if (taskResult
                                || task.RetryCount >= task.MaxRetryAttemptCount)
                            {
                                await RemoveActionFromQueue(task);
                            }
                            else
                            {
                                await UpsertFailedQueue(task);
                            }
                        }
                    }));
                }

                await Task.WhenAll(tasksToRunImmediate);
            }
        }

        private Task<bool> ResolveActionTask(ActionToExecuteObject task)
        {
            // An unloadable name gives null, which ends in a null task and so a failure.
            Type actionsClassType = Type.GetType(task.AssemblyQualifiedClassName);
            if (actionsClassType != null)
            {
                // Only non-public instance methods are found; overloads with the same name make
                // GetMethod throw, and the callers' catch turns that into a failure.
                MethodInfo methodInfo = actionsClassType.GetMethod(
                    task.MethodName,
                    BindingFlags.NonPublic | BindingFlags.Instance);
                if (methodInfo != null
                    && methodInfo.ReturnType == typeof(Task<bool>))
                {
                    // A method whose parameters don't match the single payload argument throws
                    // here and is treated as a failure.
                    object classInstance = _typeResolveFunc.Invoke(actionsClassType);
                    return (Task<bool>)methodInfo.Invoke(
                        classInstance,
                        new object[]
                        {
                            task.Payload,
                        });
                }
            }

            return null;
        }
    }
}
