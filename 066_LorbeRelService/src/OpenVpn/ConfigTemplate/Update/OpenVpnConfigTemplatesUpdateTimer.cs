/*
 * Runs a weekly refresh of the cached OpenVPN config templates in the background once startup has
 * finished. The constructor wraps a one-minute check timer in a persisted periodic task that has a
 * seven-day interval. OnAfterInit starts that task and asks for an immediate first run. Each run
 * updates every template in turn.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using System;
using System.Threading.Tasks;
using IAfterInit = LorbeRel.Core.Contracts.Interfaces.Startup.IAfterInit;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate.Update
{
    public class OpenVpnConfigTemplatesUpdateTimer : IAfterInit, IAppEvent
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly IPeriodicTask _periodicTask;
        private readonly FileBackedCachedOpenVpnConfigTemplate[] _templates;
        /// <summary>
        /// Fixed id passed to the persisted task factory; it is identical on every construction.
        /// </summary>
        private readonly Guid _jobId = new("ED596E70-3EAA-4249-B49A-6026BA04ED77");

        public OpenVpnConfigTemplatesUpdateTimer(IPeriodicTaskFactory periodicTaskFactory, FileBackedCachedOpenVpnConfigTemplate[] templates)
        {
            _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
                _jobId,
                periodicTaskFactory.Create(PersistedTaskTimeCheckInterval()),
                OpenVpnTemplatesUpdateInterval());
            _templates = templates;
        }

        private async Task UpdateTemplate()
        {
            _logger.Info("Updating OpenVPN config templates.");
            foreach (FileBackedCachedOpenVpnConfigTemplate template in _templates)
            {
                // Cancellations and core exceptions are logged and the loop moves on to the next
                // template, so one failing template does not block the rest. Any other exception
                // type ends the run.
                try
                {
                    await template.Update();
                }
                catch (OperationCanceledException ex)
                {
                    _logger.Warn("Failed to update OpenVPN config template.", ex);
                }
                catch (LorbeRelCoreException ex)
                {
                    _logger.Warn("Failed to update OpenVPN config template.", ex);
                }
            }
        }

        private static TimeSpan PersistedTaskTimeCheckInterval()
        {
            return TimeSpan.FromMinutes(1);
        }

        private static TimeSpan OpenVpnTemplatesUpdateInterval()
        {
            return TimeSpan.FromDays(7);
        }

        public Task OnAfterInit()
        {
            _periodicTask.Start(UpdateTemplate, startImmediately: true);
            return Task.CompletedTask;
        }
    }
}
