/*
 * Publishes ExpiredAccountDetected or NeverSubscribedAccountDetected when the current logged-in
 * user's VPN subscription has expired or was never activated. The check runs when the user changes
 * to a logged-in one, then every 24 hours through a periodic task, and again whenever the VPN
 * reports Connected. For a user registered within the last day whose subscription is not yet
 * active, the first check re-syncs user data with retries instead of publishing anything.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.UserSession;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Extensions;
using Polly;
using Polly.Retry;
using System;
using System.Threading;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Expiration
{
    public class ExpiredMembershipObserver : IOnUserChange, IAppEvent, IDisposable, LorbeRel.Core.Interfaces.Messaging.IEventHandler<VpnConnectionStatusChanged>
    {
        private readonly IPeriodicTask _userCheckTask;
        private readonly IEventFacade _eventFacade;
        private readonly UserDataSynchronizer _synchronizer;

        private ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// This flag is only ever set to false, so the new-user re-sync runs at most once for the
        /// life of this observer.
        /// </summary>
        private bool _retryNewUserCheck = true;
        /// <summary>
        /// True while a re-sync is in progress. Checks that arrive during that time skip the
        /// not-yet-activated branch and test only for expiry.
        /// </summary>
        private bool _recheckingUser = false;
        private User _currentUser = new UnknownUser();

        public ExpiredMembershipObserver(
            IPeriodicTaskFactory userCheckTask,
            UserDataSynchronizer synchronizer,
            IEventFacade eventFacade)
        {
            _userCheckTask = userCheckTask.Create(GetUserCheckTaskInterval());
            _synchronizer = synchronizer;
            _eventFacade = eventFacade;
        }

        public async Task Handle(VpnConnectionStatusChanged notification, CancellationToken token)
        {
            await UpdateVpnState(notification.State);
        }

        public async Task UpdateVpnState(VpnState state)
        {
            if (state == VpnState.Connected && _currentUser.IsLoggedIn())
            {
                await CheckIfExpired();
            }
        }

        public async Task OnUserChanged(User user, CancellationToken token)
        {
            _currentUser = user;

            // The direct call checks the user at once, whenever the periodic task first fires.
            if (user.IsLoggedIn())
            {
                _userCheckTask.Start(async () => await CheckIfExpired());
                await CheckIfExpired();
            }
            else
            {
                // After logout the daily check stops. VPN events still reach UpdateVpnState, but
                // they find no logged-in user.
                _userCheckTask.Stop();
            }
        }

        private async Task CheckIfExpired()
        {
            if (_currentUser.IsNotYetActivatedVpnSubscription() && !_recheckingUser)
            {
                if (_retryNewUserCheck)
                {
                    // If the user registered 10 hours ago, that date is later than now minus one
                    // day, so the re-sync runs. If the user registered 2 days ago or has no date,
                    // which gives the default DateTime, the never-subscribed event is published at
                    // once.
                    if (_currentUser.RegistrationDate.GetValueOrDefault().ToUniversalTime() > DateTime.UtcNow.Subtract(TimeSpan.FromDays(1)))
                    {
                        _recheckingUser = true;
                        _log.Info("Retrying to sync user information...");
                        _retryNewUserCheck = false;
                        await RecheckNewUserSubscription();
                        _recheckingUser = false;
                        // A re-sync publishes no event in this call, and a later check decides.
                        return;
                    }
                }

                _eventFacade.Publish(new NeverSubscribedAccountDetected())
                    .SafeIgnore();
            }
            else if (_currentUser.IsVpnSubscriptionExpired())
            {
                _eventFacade.Publish(new ExpiredAccountDetected())
                    .SafeIgnore();
            }
        }

        private async Task RecheckNewUserSubscription()
        {
            // The call is retried while the returned user's subscription is inactive, with waits
            // of 15, 30, 45 and 60 seconds. That allows up to five sync attempts across 150
            // seconds of waiting. The user tested is the _currentUser field, which only
            // OnUserChanged replaces.
            await Policy.HandleResult<User>(x => !x.IsVpnSubscriptionActive())
                .WaitAndRetryAsync(4,
                    retryAttempt => TimeSpan.FromSeconds(retryAttempt * 15))
                .ExecuteAsync(async () =>
                {
                    _log.Info("Re-syncing user info...");
                    await _synchronizer.TryAuthenticate(true);
                    _log.Info($"Re-syncing user info... Sub Active: {_currentUser.IsVpnSubscriptionActive()}");
                    return _currentUser;
                });
        }


        public void Dispose()
        {
            _userCheckTask.Dispose();
            _synchronizer.Dispose();
        }

        private static TimeSpan GetUserCheckTaskInterval()
        {
            return TimeSpan.FromHours(24);
        }
    }
}
