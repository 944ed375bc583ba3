/*
 * Periodic task that runs its work only once. AfterExecute sets the executed flag, then stops and
 * disposes the base Timer, and any later run throws InvalidOperationException from BeforeExecute
 * before the base step runs.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Core.PeriodicTasks
{
    public class OneTimePeriodicTask : PeriodicTask
    {
        public OneTimePeriodicTask(TimeSpan interval, ITaskFactory taskFactory, ILogger logger, CancellationToken stoppingToken)
            : base(interval, taskFactory, logger, stoppingToken)
        {
        }

        protected override Task BeforeExecute()
        {
            if (_executed)
            {
                throw new InvalidOperationException("One-time periodic task has already been executed");
            }

            return base.BeforeExecute();
        }

        protected override Task AfterExecute()
        {
            _executed = true;
            Timer.Stop();
            Timer.Dispose();
            return base.AfterExecute();
        }

        private bool _executed;
    }
}
