/*
 * Keeps threat protection state in line with the signed-in user by forwarding synchronization
 * requests to the state synchronizer, both on demand and from a periodic task. The first user
 * change starts the one-minute periodic task, which passes periodicCall true. User changes,
 * ThreatProtectionSynchronizationRequested events and direct calls pass false.
 * PauseThreatProtectionSynchronizationRequested pauses the periodic task for three minutes.
 */
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using TaskExtensions = LorbeRel.Shared.TaskExtensions;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionResiliency : IOnUserChange, IThreatProtectionResiliency, IEventHandler<PauseThreatProtectionSynchronizationRequested>, IEventHandler<ThreatProtectionSynchronizationRequested>
    {
        private readonly IThreatProtectionStateSynchronizer _threatProtectionStateSynchronize;
        private readonly IPeriodicTaskWithPause _periodicTask;
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// Stays false until a logged-in user arrives. A user who is neither logged in nor an
        /// UnknownUser leaves the value unchanged.
        /// </summary>
        private bool _userLoggedIn;
        /// <summary>
        /// Makes sure the periodic task is started only once, on the first user change; it is never
        /// stopped here.
        /// </summary>
        private bool _taskStarted;

        private readonly TimeSpan _resiliencyPauseTimespan = TimeSpan.FromMinutes(3);
        private readonly TimeSpan _resiliencyTaskIntervalInterval = TimeSpan.FromMinutes(1);

        public ThreatProtectionResiliency(IThreatProtectionStateSynchronizer threatProtectionStateSynchronize, IPeriodicTaskFactory periodicTaskFactory, IEventFacade eventFacade)
        {
            _threatProtectionStateSynchronize = threatProtectionStateSynchronize;
            _periodicTask = periodicTaskFactory.CreateWithPause(_resiliencyTaskIntervalInterval);
            _eventFacade = eventFacade;
        }

        public async Task OnUserChanged(User user, CancellationToken token)
        {
            // Availability is announced on every user change, before the login flag is updated.
            _eventFacade.Publish(new ThreatProtectionAvailabilityChanged(), token).SafeIgnore();
            if (!_taskStarted)
            {
                _taskStarted = true;
                _periodicTask.Start(async () =>
                {
                    await SynchronizeState(true);
                });
            }

            // Example: a logged-in user sets the flag to true; a later UnknownUser sets it back to
            // false, and that value goes to the synchronizer on the next call.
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

        public Task Handle(ThreatProtectionSynchronizationRequested message, CancellationToken token)
        {
            return SynchronizeState();
        }

        public int Weight => 0;

        private void Pause()
        {
            _periodicTask.PauseFor(_resiliencyPauseTimespan);
        }
        /// <summary>
        /// Reads _userLoggedIn at call time, so the periodic task always uses the latest value set
        /// by OnUserChanged.
        /// </summary>
        public Task SynchronizeState(bool periodicCall = false)
        {
            return _threatProtectionStateSynchronize.Synchronize(_userLoggedIn, periodicCall);
        }
    }
}
