/*
 * Refreshes the cybersec DNS hosts in the background once startup has finished, using a persisted
 * periodic task created under a fixed job id. The task is set to run every 7 days and is checked
 * hourly by a dispatcher-timer task. Each run calls the fallback chain, which saves whatever hosts
 * it gets.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.CyberSec
{
    public class LocalCyberSecDnsHostsUpdateTimer : IAfterStartup, IDisposable
    {
        private readonly IPeriodicTask _periodicTask;
        private readonly ICyberSecDnsHostsWithFallback _hosts;
        /// <summary>
        /// Keep this value fixed, because it is the id the persisted task is created under.
        /// </summary>
        private readonly Guid _jobId = new Guid("252D0F35-0B0D-4E3C-81BD-ACF41D57BB5B");

        public LocalCyberSecDnsHostsUpdateTimer(IPeriodicTaskFactory periodicTaskFactory, ICyberSecDnsHostsWithFallback localHosts)
        {
            _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(_jobId, new DispatcherTimerPeriodicTask(PersistedTaskTimeCheckInterval()),
                CyberSecHostsUpdateInterval());

            _hosts = localHosts;
        }

        public async Task OnAfterStartup()
        {
            _periodicTask.Start(async () =>
            {
                // Exceptions are swallowed here. When both sources fail, nothing is saved, so the
                // hosts from an earlier run stay in settings.
                try
                {
                    await _hosts.Addresses();
                }
                catch (Exception)
                {
                    // ignore
                }
            }, true);

            await Task.CompletedTask;
        }

        private TimeSpan CyberSecHostsUpdateInterval()
        {
            return TimeSpan.FromDays(7);
        }

        private TimeSpan PersistedTaskTimeCheckInterval()
        {
            return TimeSpan.FromHours(1);
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }
    }
}
