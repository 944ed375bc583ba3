/*
 * Manages the current user's breach-scanner subscription through an info provider and announces
 * changes through an event facade. ChangeSubscriptionState reads the existing subscription, saves
 * the enabled flag and then creates, enables or disables it remotely. GetBreaches refreshes
 * ActiveBreachesCount from the unacknowledged breaches and tells the UI when the count changes.
 * Provider results marked as failed are turned into null return values. Clear requests arriving as
 * notifications acknowledge the breach and then publish follow-up events.
 */
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Shared;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BreachScannerClearRequested = LorbeRel.Core.Models.Notifications.Other.BreachScannerClearRequested;
using User = LorbeRel.Core.Models.Authentication.User;

namespace LorbeRel.Application.Core.Services.BreachScanner
{
	public class BreachScannerManager : IBreachScannerManager, IOnUserChange, IAppEvent, IEventHandler<BreachScannerClearRequested>, INotificationHandler<BreachScannerClearRequested>
	{
		private readonly IBreachScannerInfoProvider _breachScannerInfoProvider;
		private readonly IAppSettingsManager _settings;
		private readonly IEventFacade _eventFacade;
		private readonly IBrowser _browser;
		private readonly IRemoteConfigSettingsManager _settingsManager;
		private readonly CurrentUser _currentUser;

		public BreachScannerManager(
			IBreachScannerInfoProvider breachScannerInfoProvider,
			IAppSettingsManager settings,
			IEventFacade eventFacade,
			IBrowser browser,
			IRemoteConfigSettingsManager settingsManager,
			CurrentUser currentUser)
		{
			_breachScannerInfoProvider = breachScannerInfoProvider;
			_settings = settings;
			_eventFacade = eventFacade;
			_eventFacade = eventFacade;
			_settingsManager = settingsManager;
			_currentUser = currentUser;
			_browser = browser;
		}

		/// <summary>
		/// Count of unacknowledged breaches from the last GetBreaches call that did not fail. It
		/// starts at 0 and is changed only there.
		/// </summary>
		public int ActiveBreachesCount { get; private set; }

		public async Task<BreachScannerSubscriptions> ChangeSubscriptionState(bool isEnabled)
		{
			// The existing subscription decides which call follows: enable, create or disable. It
			// is null when the lookup failed or no subscription has the user's email.
			BreachScannerSubscriptions currentSubscription = await GetSubscription();
			_eventFacade.Publish<NotificationCenterResubscribed>(new NotificationCenterResubscribed()).SafeIgnore();

			// The flag is saved before the remote call, so it holds the requested state even if
			// that call fails and null is returned.
			_settings.Save((SettingsDto s) =>
			{
				s.BreachScannerEnabled = isEnabled;
			});

			if (isEnabled)
			{
				currentSubscription = await CreateOrEnableSubscription(currentSubscription);
			}
			else
			{
				currentSubscription = await DisableSubscription(currentSubscription);
			}

			// The event carries the requested state, whatever the remote call returned.
			_eventFacade.Publish(new BreachScannerStateChanged(isEnabled)).SafeIgnore();
			return currentSubscription;
		}

		public async Task<Result<BreachScannerBreaches[]>> GetBreaches(int subscriptionID)
		{
			Result<BreachScannerBreaches[]> breachResult = await _breachScannerInfoProvider.GetBreachScannerBreaches(subscriptionID);
			// A failed result becomes null rather than a failed Result, so callers must check for
			// null.
			if (breachResult?.Success == false)
			{
				return null;
			}

			// Only unacknowledged breaches are counted. For example, five breaches with two
			// acknowledged give 3. If ActiveBreachesCount was 0, it becomes 3 and a count-changed
			// message is posted to the UI thread.
			int breaches = breachResult?.Value.Count(l => !l.Acknowledged) ?? 0;
			if (breaches != ActiveBreachesCount)
			{
				ActiveBreachesCount = breaches;
				_eventFacade.PublishOnUIThreadAsync(new BreachScannerActiveLeakCountChangedMessage());
			}

			return breachResult;
		}
		public async Task<BreachScannerSubscriptions> GetSubscription()
		{
			Result<BreachScannerSubscriptions[]> subs = await _breachScannerInfoProvider.GetBreachScannerSubscription();
			if (subs?.Success == false)
			{
				return null;
			}

			// Returns the first subscription whose email equals the current user's email, or null
			// if none matches.
			return subs?.Value.FirstOrDefault(x => x.Email == _currentUser?.User()?.Email);
		}

		public async Task ActivateAccount()
		{
			await _eventFacade.Publish(new ActivateExpiredSubscriptionClicked());
		}

		public async Task OpenDarkWebMonitorMoreInfo()
		{
			await _browser.Open(await _settingsManager.GetDarkWebMonitorUrl());
		}

		public async Task<bool?> IsEnabled(CancellationToken token = default)
		{
			Result<BreachScannerSubscriptions[]> subscriptions = await _breachScannerInfoProvider.GetBreachScannerSubscription();
			if (subscriptions?.Success == false)
			{
				return null;
			}

			// Unlike GetSubscription, this takes the first subscription without matching the
			// email. A null result, an empty list or a null Enabled give false; only a failed
			// result gives null.
			return subscriptions?.Value?.FirstOrDefault()?.Enabled ?? false;
		}

		public async Task<bool> IsAvailable()
		{
			// The check runs synchronously, and its answer is wrapped in a completed task.
			return await Task.FromResult(_currentUser.User().ServiceIsAvailable(ServiceType.DarkWebMonitor));
		}

		public async Task AcknowledgeBreach(string sourceID)
		{
			await _breachScannerInfoProvider.AcknowledgeBreach(sourceID);
		}

		private async Task<BreachScannerSubscriptions> CreateOrEnableSubscription(BreachScannerSubscriptions subscription)
		{
			// An existing subscription is re-enabled by its ID; otherwise a new subscription is
			// created already enabled.
			return subscription is not null
				? await EnableSubscription(subscription.ID.ToString())
				: await CreateSubscription(true);
		}

		private async Task<BreachScannerSubscriptions> CreateSubscription(bool isEnabled)
		{
			Result<BreachScannerSubscriptions> subscription = await _breachScannerInfoProvider.CreateBreachScannerSubscription(isEnabled);
			return ReturnNullIfSubscriptionsFail(subscription);
		}

		private async Task<BreachScannerSubscriptions> EnableSubscription(string id)
		{
			Result<BreachScannerSubscriptions> subscription = await _breachScannerInfoProvider.UpdateBreachScannerSubscription(id, true);
			return ReturnNullIfSubscriptionsFail(subscription);
		}

		private async Task<BreachScannerSubscriptions> DisableSubscription(BreachScannerSubscriptions currentSubscriptions)
		{
			// With no subscription to disable, no provider call is made.
			if (currentSubscriptions is null)
			{
				return null;
			}
			Result<BreachScannerSubscriptions> subscription = await _breachScannerInfoProvider.UpdateBreachScannerSubscription(currentSubscriptions.ID.ToString(), false);
			return ReturnNullIfSubscriptionsFail(subscription);
		}

		/// <summary>
		/// Maps a failed result to null and otherwise returns its value.
		/// </summary>
		private BreachScannerSubscriptions ReturnNullIfSubscriptionsFail(Result<BreachScannerSubscriptions> subscription)
		{
			if (subscription?.Success == false)
			{
				return null;
			}

			return subscription.Value;
		}

		public Task UpdateAnalytics(bool enabled, int count, bool isRalreRaInstalled)
		{
			return _eventFacade.Publish(new BreachScannerUpdateAnalyticsRequested(enabled, count, isRalreRaInstalled));
		}

		public Task SendSwitchClickAnalytics(bool enabled, bool isRalreRaInstalled)
		{
			return _eventFacade.Publish(new BreachScannerSwitchClicked(enabled, isRalreRaInstalled));
		}

		public async Task Handle(BreachScannerClearRequested notification, CancellationToken cancellationToken)
		{
			// The acknowledgement is awaited first. The clear-clicked event and the UI
			// leak-changed message that follow are fired without waiting.
			await AcknowledgeBreach(notification.SourceID.ToString());
			_eventFacade.Publish(new BreachScannerClearClicked(), cancellationToken).SafeIgnore();
			_eventFacade.PublishOnUIThreadAsync(new BreachScannerLeakChangedMessage()).SafeIgnore();
		}

		public async Task OnUserChanged(User user, CancellationToken token)
		{
			// Only a logged-in user triggers the UI message, which carries whether the VPN
			// subscription is active.
			if (user.IsLoggedIn())
			{
				await _eventFacade.PublishOnUIThreadAsync(new BreachScannerUserChangedMessage(user.IsVpnSubscriptionActive()));
			}
		}
	}
}
