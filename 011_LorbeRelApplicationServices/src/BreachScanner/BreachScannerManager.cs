/*
 * Manages the user's breach-monitoring subscription and breach list through the info provider,
 * keeps the BreachScannerEnabled app setting in step with the server state, and publishes events
 * for the UI and analytics. GetBreaches and ChangeSubscriptionState both start from
 * GetSubscription, which finds the current user's subscription by email and saves the setting as a
 * side effect. GetBreaches narrows the provider's breaches to that subscription and updates
 * ActiveBreachesCount, the one settable piece of state, and publishes a message only when that
 * count changes. The class also handles BreachScannerClearRequested events and reacts to user and
 * user-status changes.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Localization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Startup;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using User = LorbeRel.Core.Models.Authentication.User;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.Services.BreachScanner
{
    public class BreachScannerManager : IBreachScannerManager,
        IOnUserChange,
        IEventHandler<BreachScannerClearRequested>,
        IOnUserStatusChange
    {
        private readonly IBreachScannerInfoProvider _breachScannerInfoProvider;
        private readonly IAppSettingsManager _settings;
        private readonly IEventFacade _eventFacade;
        private readonly IBrowser _browser;
        private readonly IRemoteConfigSettingsManager _settingsManager;
        private readonly ICurrentUser _currentUser;
        private readonly ILogger<BreachScannerManager> _logger;

        public BreachScannerManager(
            IBreachScannerInfoProvider breachScannerInfoProvider,
            IAppSettingsManager settings,
            IEventFacade eventFacade,
            IBrowser browser,
            IRemoteConfigSettingsManager settingsManager,
            ICurrentUser currentUser,
            ILogger<BreachScannerManager> logger)
        {
            _breachScannerInfoProvider = breachScannerInfoProvider;
            _settings = settings;
            _eventFacade = eventFacade;
            _browser = browser;
            _settingsManager = settingsManager;
            _eventFacade = eventFacade;
            _currentUser = currentUser;
            _logger = logger;
        }

        /// <summary>
        /// Starts at 0 and is written only by UpdateActiveBreaches, so it reflects the last
        /// GetBreaches call that got both breaches and a subscription back.
        /// </summary>
        public int ActiveBreachesCount {get; private set; }

        public async Task<BreachScannerSubscriptions?> ChangeSubscriptionState(bool isEnabled)
        {
            BreachScannerSubscriptions? subscription = await GetSubscription();
            
            _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();

            _settings.Save(s => s.BreachScannerEnabled = isEnabled);

            // When disabling with no existing subscription, DisableSubscription returns null
            // without a server call, so only the setting and the state-changed event take effect.
            if (isEnabled)
            {
                subscription = await CreateOrEnableSubscription(subscription);
            }
            else
            {
                subscription = await DisableSubscription(subscription);
            }

            // Published after the server update finishes; the returned task is passed to
            // SafeIgnore rather than awaited.
            _eventFacade.Publish(new BreachScannerStateChanged(isEnabled)).SafeIgnore();

            return subscription;
        }

        public async Task<BreachScannerBreaches[]?> GetBreaches()
        {
            BreachScannerBreaches[]? breaches = await _breachScannerInfoProvider.GetBreachScannerBreaches();
            // A null from the provider, or no subscription for the current user, ends the call
            // with null and leaves ActiveBreachesCount unchanged.
            if (breaches is null)
            {
                return null;
            }

            BreachScannerSubscriptions? subscription = await GetSubscription();
            if (subscription is null)
            {
                return null;
            }

            BreachScannerBreaches[] primarySubscriptionBreaches = FilterBreachesBySubscription(breaches, subscription);
            await UpdateActiveBreaches(primarySubscriptionBreaches);

            return primarySubscriptionBreaches;
        }

        private static BreachScannerBreaches[] FilterBreachesBySubscription(
            BreachScannerBreaches[] breaches,
            BreachScannerSubscriptions subscription)
        {
            // Only breaches whose SubscriptionID equals the resolved subscription's ID are kept;
            // an empty result is returned as an empty array, not null.
            return breaches.Where(breach => breach.SubscriptionID == subscription.ID).ToArray();
        }

        private async Task UpdateActiveBreaches(BreachScannerBreaches[] breaches)
        {
            // Counts breaches not yet acknowledged; for example 3 breaches with 1 acknowledged
            // give 2, and if ActiveBreachesCount is already 2 nothing is published.
            int activeBreaches = breaches.Count(breach => breach.Acknowledged is false);
            if (activeBreaches == ActiveBreachesCount)
            {
                return;
            }

            ActiveBreachesCount = activeBreaches;
            // This is the only place the message is published, and it is awaited, unlike most
            // publishes in this class.
            await _eventFacade.PublishAsync(new BreachScannerActiveLeakCountChangedMessage());
        }

        public async Task<BreachScannerSubscriptions?> GetSubscription()
        {
            BreachScannerSubscriptions[]? subscriptions = await _breachScannerInfoProvider.GetBreachScannerSubscription();
            if (subscriptions is null)
            {
                return null;
            }

            // Picks the first subscription whose Email equals the current user's email; when none
            // matches, the result is null and the setting below is saved as false.
            BreachScannerSubscriptions? subscription = subscriptions.FirstOrDefault(x => x.Email == _currentUser?.User?.Email);
            _settings.Save(s => s.BreachScannerEnabled = subscription?.Enabled ?? false);
            return subscription;
        }

        public async Task ActivateAccount()
        {
            await _eventFacade.Publish(new ActivateExpiredSubscriptionClicked("settings_breach_scanner"));
        }

        public async Task OpenDarkWebMonitorMoreInfo()
        {
            await _browser.Open(await _settingsManager.GetDarkWebMonitorUrl());
        }

        public async Task<bool?> IsEnabled(CancellationToken token = default)
        {
            // Returns null when the provider returns null, false for an empty array, and otherwise
            // the Enabled flag of the first entry, with no email filter applied.
            BreachScannerSubscriptions[]? subscription = await _breachScannerInfoProvider.GetBreachScannerSubscription();
            if (subscription is null)
            {
                return null;
            }
            return subscription.FirstOrDefault()?.Enabled ?? false;
        }
        
        /// <summary>
        /// Breach monitoring comes with the VPN subscription, so it is available while that
        /// subscription is active.
        /// </summary>
        public Task<bool> IsAvailable()
            => Task.FromResult(_currentUser.ServiceIsAvailable(LorbeRel.Core.Models.Users.Contracts.ServiceType.Vpn));

        public void ShowUnsubscribedUserModal()
        {
            _logger.LogInformation("User is not subscribed, not allowing to enable Dark Web Monitor");

            // A user whose VPN subscription is not yet activated gets the DwmRedirect dialog;
            // every other user gets the ExpiredVpnSubscription dialog.
            _eventFacade.Publish(new ModalDialogShowRequested(
                !_currentUser.IsNotYetActivatedVpnSubscription()
                    ? DialogService.ExpiredVpnSubscription
                    : DialogService.DwmRedirect,
                "dwm_sub_dialog",
                _currentUser.User.Email)).SafeIgnore();
        }

        private async Task<BreachScannerSubscriptions?> CreateOrEnableSubscription(BreachScannerSubscriptions? existingPrimarySubscriptions)
        {
            // No existing subscription means a new primary one is created already enabled;
            // otherwise the existing one is updated by its ID as a string.
            return existingPrimarySubscriptions switch
            {
                null => await CreatePrimarySubscription(isEnabled: true),
                not null => await EnableSubscription(existingPrimarySubscriptions.ID.ToString())
            };
        }

        private async Task<BreachScannerSubscriptions?> CreatePrimarySubscription(bool isEnabled)
        {
            return await _breachScannerInfoProvider.CreatePrimaryBreachScannerSubscription(enabled: isEnabled);
        }

        private async Task<BreachScannerSubscriptions?> EnableSubscription(string id)
        {
            return await _breachScannerInfoProvider.UpdateBreachScannerSubscription(
                iD: id,
                enabled: true);
        }

        private async Task<BreachScannerSubscriptions?> DisableSubscription(BreachScannerSubscriptions? currentSubscriptions)
        {
            if (currentSubscriptions is null)
            {
                return null;
            }
            return await _breachScannerInfoProvider.UpdateBreachScannerSubscription(
                iD: currentSubscriptions.ID.ToString(),
                enabled: false);
        }

        public Task UpdateAnalyticsContext(bool enabled)
        {
            return _eventFacade.Publish(new BreachScannerAnalyticsContextUpdated(enabled));
        }

        public Task SendSwitchClickAnalytics(bool enabled, bool isRalreRaInstalled)
        {
            return _eventFacade.Publish(new BreachScannerSwitchClicked(enabled, isRalreRaInstalled));
        }

        public async Task Handle(BreachScannerClearRequested notification, CancellationToken cancellationToken)
        {
            // The breach is acknowledged through the provider before the analytics event and the
            // leak-changed message are published; neither publish is awaited.
            await _breachScannerInfoProvider.TryAcknowledgeBreach(notification.SourceID.ToString());

            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "DWM_clear", "DWM_screen", null))
                .SafeIgnore();
            _eventFacade.PublishOnUIThreadAsync(new BreachScannerLeakChanged()).SafeIgnore();
        }

        public Task OnUserChanged(User user, CancellationToken cancellationToken)
        {
            // The passed user is not read; the message is built from the injected current user, as
            // in OnUserStatusChanged.
            return PublishBreachScannerMessage(_currentUser, cancellationToken);
        }

        public Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        {
            return PublishBreachScannerMessage(_currentUser, cancellationToken);
        }

        private async Task PublishBreachScannerMessage(ICurrentUser? currentUser, CancellationToken cancellationToken)
        {
            // Nothing is published for a logged-out user; otherwise the message carries whether
            // the VPN subscription is active.
            if (currentUser.IsLoggedIn())
            {
                await _eventFacade.PublishOnUIThreadAsync(
                    new BreachScannerUserChanged(currentUser.IsVpnSubscriptionActive()), cancellationToken);
            }
        }
    }
}
