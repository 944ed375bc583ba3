/*
 * Keeps threat protection state in step with the current user and retries it on a timer. Each user
 * change publishes an availability event without awaiting it, starts the one-minute periodic task
 * the first time, records whether the user is logged in, and then synchronizes at once. The
 * periodic task, the synchronization event and user changes all end in SynchronizeState.
 * SynchronizeState passes the cached logged-in flag to the state synchronizer, and only the
 * periodic task passes periodicCall as true. A pause request suspends the periodic task for three
 * minutes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Melranex.Common;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionResiliency : 
        IOnUserChange, 
        IThreatProtectionResiliency,
        IEventHandler<PauseThreatProtectionSynchronizationRequested>,
        IEventHandler<ThreatProtectionSynchronizationRequested>
    {
        private readonly IThreatProtectionStateSynchronizer _threatProtectionStateSynchronize;
        private readonly IPeriodicTaskWithPause _periodicTask;
        private readonly TimeSpan _resiliencyPauseTimespan = TimeSpan.FromMinutes(3);
        private readonly TimeSpan _resiliencyTaskIntervalInterval = TimeSpan.FromMinutes(1);
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Written only in OnUserChanged, and read by every synchronization, including the periodic
        /// ones.
        /// </summary>
        private bool _userLoggedIn;
        private bool _taskStarted = false;

        public ThreatProtectionResiliency(
            IThreatProtectionStateSynchronizer threatProtectionStateSynchronize,
            IPeriodicTaskFactory periodicTaskFactory,
            IEventFacade eventFacade)
        {
            _threatProtectionStateSynchronize = threatProtectionStateSynchronize;
            _periodicTask = periodicTaskFactory.CreateWithPause(_resiliencyTaskIntervalInterval);
            _eventFacade = eventFacade;
        }

        public async Task OnUserChanged(User user, CancellationToken token)
        {
            // Not awaited, so a slow or failing publish does not hold up the synchronization
            // below.
            _eventFacade.Publish(new ThreatProtectionAvailabilityChanged(), token).SafeIgnore();
            
            // The periodic task is created in the constructor but started only on the first user
            // change; later changes reuse the running task.
            if (!_taskStarted)
            {
                _taskStarted = true;
                _periodicTask.Start(async () => await SynchronizeState(true));
            }

            // A user who is neither logged in nor an UnknownUser leaves the previous flag as it
            // was.
            if (user.IsLoggedIn())
            {
                _userLoggedIn = true;
            }
            else if (user is UnknownUser)
            {
                _userLoggedIn = false;
            }

            await SynchronizeState();
        }

        public Task Handle(PauseThreatProtectionSynchronizationRequested message, CancellationToken token)
        {
            Pause();
            return Task.CompletedTask;
        }

        public Task Handle(ThreatProtectionSynchronizationRequested message, CancellationToken token) => 
            SynchronizeState();

        /// <summary>
        /// This pauses only the periodic runs; calls from user changes and from
        /// ThreatProtectionSynchronizationRequested do not go through the periodic task and still
        /// synchronize.
        /// </summary>
        private void Pause() => _periodicTask.PauseFor(_resiliencyPauseTimespan);

        public Task SynchronizeState(bool periodicCall = false) => 
            _threatProtectionStateSynchronize.Synchronize(_userLoggedIn, periodicCall);

        public int Weight => 0;
    }
}
