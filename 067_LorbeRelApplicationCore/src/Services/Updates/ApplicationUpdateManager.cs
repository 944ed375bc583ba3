/*
 * Coordinates update checks, reminders and install requests for the application, built on two
 * periodic tasks and an updater. Start raises ApplicationUpdated when the app was launched by an
 * update, then hands DownloadUpdateIfAvailable to the check task, which raises
 * ApplicationUpdateNeeded whenever the updater reports success. RemindLater sets a shared flag and
 * restarts the remind task. When that task fires, it raises the event again for an already
 * downloaded update, then stops itself and clears the flag. While the flag is set, periodic checks
 * raise nothing, so the user isn't prompted twice.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Models.Updates;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class ApplicationUpdateManager : IApplicationUpdateManager
    {
        private readonly IApplicationUpdater _updater;
        private readonly IPeriodicTask _updateRemindTask;
        private readonly IPeriodicTask _updateCheckTask;
        /// <summary>
        /// True from a RemindLater call until its reminder has run. Only DownloadUpdateIfAvailable
        /// reads it.
        /// </summary>
        private bool _updateReminderActive;

        public ApplicationUpdateManager(
            IPeriodicTask updateRemindTask,
            IPeriodicTask updateCheckTask,
            IApplicationUpdater updater)
        {
            _updateRemindTask = updateRemindTask;
            _updateCheckTask = updateCheckTask;
            _updater = updater;
        }

        public event EventHandler ApplicationUpdated;
        public event EventHandler<EventArgs<Update>> ApplicationUpdateNeeded;
        public event EventHandler ApplicationShutdownRequested;

        public async Task Start(bool startedFromUpdate)
        {
            if (startedFromUpdate)
            {
                RaiseApplicationUpdated();
            }

            await _updateCheckTask.ExecuteAndStart(DownloadUpdateIfAvailable);
        }

        public async Task<bool> Update()
        {
            // RaiseApplicationShutdownRequested is passed as the updater's shutdown callback, so
            // the host learns through ApplicationShutdownRequested when to exit. The bool is the
            // updater's own result.
            return await _updater.Update(RaiseApplicationShutdownRequested);
        }

        public void RemindLater()
        {
            _updateReminderActive = true;
            // Stopping first means a second RemindLater call restarts the reminder instead of
            // adding to the running one.
            _updateRemindTask.Stop();
            _updateRemindTask.Start(_ => RemindUpdateNeeded());
        }

        private async Task RemindUpdateNeeded()
        {
            var downloadedUpdate = await _updater.GetDownloadedUpdate();
            if (downloadedUpdate.HasValue)
            {
                RaiseApplicationUpdateNeeded(downloadedUpdate.Value);
            }

            // The task stops after its first run, so each RemindLater call gives at most one
            // reminder. Clearing the flag lets periodic checks prompt again.
            _updateRemindTask.Stop();
            _updateReminderActive = false;
        }

        private async Task DownloadUpdateIfAvailable()
        {
            var result = await _updater.GetUpdate();
            // A failed result (no update available, or a logged updater error) raises nothing.
            if (result.Success && !_updateReminderActive)
            {
                RaiseApplicationUpdateNeeded(result.Value);
            }
        }

        private void RaiseApplicationUpdateNeeded(Update update)
        {
            ApplicationUpdateNeeded?.Invoke(this, new EventArgs<Update>(update));
        }

        private void RaiseApplicationUpdated()
        {
            ApplicationUpdated?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseApplicationShutdownRequested()
        {
            ApplicationShutdownRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
