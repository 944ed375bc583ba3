/*
 * Checks incoming notification center payloads, turns valid ones into toast notifications and
 * shows them through the action center manager. Validation runs the message id, action URL,
 * content and culture checks in that order. CreateNotification then builds the toast, and its
 * buttons and body click carry compressed NotificationActionArgs strings. A periodic task started
 * in the constructor runs every five minutes, compares untracked push notifications in the
 * notification center history with the toasts still active in this group, and reports each missing
 * one to the interaction sink as closed. Dispose releases that task.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using Action = LorbeRel.Core.Models.NotificationCenter.Contracts.Action;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Tools;

namespace LorbeRel.Application.Services.NotificationCenter
{
	public class PushNotificationPresenter : IDisposable, IPushNotificationPresenter, INotificationPresenter
	{
		/// <summary>
		/// Origin for the toast's own analytics; each button's analytics use
		/// NotificationOrigin.Push instead.
		/// </summary>
		private const NotificationOrigin Origin = NotificationOrigin.InApp;

		private readonly IActionCenterNotificationManager _notificationManager;
		private readonly IUrlValidator _urlValidator;
		private readonly NotificationInteractedEventsSink _notificationInteractedEventsSink;
		private readonly INotificationCenterClient _ncClient;
		private readonly IOptionsMonitor<AppSettings> _options;
		private readonly IInAppNotificationsContentMapper _contentMapper;
		private readonly ILogger _log;
		private readonly IPeriodicTask _checkClearedNotificationsTask;

		public PushNotificationPresenter(
			IActionCenterNotificationManager notificationManager,
			IUrlValidator urlValidator,
			IPeriodicTaskFactory periodicTaskFactory,
			NotificationInteractedEventsSink notificationInteractedEventsSink,
			INotificationCenterClient ncClient,
			IOptionsMonitor<AppSettings> options,
			IInAppNotificationsContentMapper contentMapper,
			ILogger<PushNotificationPresenter> logger)
		{
			_log = logger;
			_notificationManager = notificationManager;
			_urlValidator = urlValidator;
			_notificationInteractedEventsSink = notificationInteractedEventsSink;
			_ncClient = ncClient;
			_options = options;
			_contentMapper = contentMapper;

			TimeSpan notificationClearInterval = GetNotificationClearInterval();
			// The task starts inside the constructor, so history checks begin as soon as the
			// presenter is built.
			_checkClearedNotificationsTask = periodicTaskFactory.Create(notificationClearInterval);
			_checkClearedNotificationsTask.Start(CheckClearedToastNotifications, true);
		}

		public Task ProcessNotification(NotificationCenterPayload payload)
		{
			return InternalProcessNotification(payload, null, null);
		}

		public Task ProcessNotification(
			NotificationCenterPayload payload,
			BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent? showAnalytics,
			BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent? interactionAnalytics)
		{
			return InternalProcessNotification(payload, showAnalytics, interactionAnalytics);
		}

		private async Task InternalProcessNotification(
			NotificationCenterPayload payload,
			BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent? showAnalytics,
			BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAnalyticsEvent? interactionAnalytics)
		{
			// Invalid payloads are dropped here; every check except the culture check logs its
			// reason.
			if (!await ValidateNotification(payload))
			{
				return;
			}

			PushNotificationInfo pushNotificationInfo = new(payload, showAnalytics, interactionAnalytics);

			try
			{
				// Errors from building or showing the toast are logged and not rethrown.
				await _notificationManager.ShowNotificationAsync(CreateNotification(pushNotificationInfo), 3);
			}
			catch (Exception e)
			{
				_log.LogError(e, "Error displaying native notification");
			}
		}

		private Notification CreateNotification(PushNotificationInfo pushNotificationInfo)
		{
			NotificationAction[] notificationActions = PrepareNotificationActions(pushNotificationInfo);
			// With exactly one action, a click on the toast body runs that action's arguments;
			// with none or several, the body click sends MessageBodyClicked with the message id.
			string groupPolicy =
				notificationActions.Length == 1 ? notificationActions[0].Arguments : GetDefaultClickedAction(pushNotificationInfo.MessageId);

			var notification = new Notification(
					pushNotificationInfo.Title,
					pushNotificationInfo.Body,
					groupPolicy,
					new LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationAnalyticsData(pushNotificationInfo.AnalyticsLabel, null, Origin)
					{
						ShowAnalytics = pushNotificationInfo.ShowAnalytics,
						InteractionAnalytics = pushNotificationInfo.InteractionAnalytics
					},
					notificationActions,
					pushNotificationInfo.MessageId,
					Consts.LorbeRelNotificationCenter);

			// Price drop and sale events replace the app logo with the payload's image; new Uri
			// throws if that string is not an absolute URI, and the catch in the caller logs it.
			if (pushNotificationInfo.Payload.Message?.Data?.Event?.Type is InAppNotificationEventType.PriceDropEvent
				or InAppNotificationEventType.SaleEvent)
			{
				notification.AppLogoOverrideImage = new Uri(pushNotificationInfo.NotificationImage);
			}

			return notification;
		}

		private NotificationAction[] PrepareNotificationActions(PushNotificationInfo pushNotificationInfo)
		{
			NotificationAction[] actions;
			// Explicit payload actions come first; failing that, a CTA name alone yields one
			// execute-in-app button; otherwise the toast has no buttons.
			if (pushNotificationInfo.Actions.Length > 0)
			{
				actions = pushNotificationInfo.Actions.SelectToArray(action =>
				{
					string title = action.Name ?? string.Empty;
					string actionArgs = CreateNotificationActionArgs(action, pushNotificationInfo);
					// For price drop and sale events a button is enabled only when its name is not
					// blank, and for any other event type every button is enabled. For example, a
					// sale action with a blank name is disabled, while the same action on another
					// event type stays enabled.
					bool shouldBeEnabled = pushNotificationInfo.Payload.Message?.Data?.Event?.Type is not (InAppNotificationEventType.PriceDropEvent or
						InAppNotificationEventType.SaleEvent) || action.Name.IsNullOrWhiteSpace() is false;

					return NotificationAction.Create(title, actionArgs, shouldBeEnabled);
				});
			}
			else if (!string.IsNullOrWhiteSpace(pushNotificationInfo.CtaName))
			{
				actions =
				[
					new NotificationAction(pushNotificationInfo.CtaName, CreateExecuteInAppActionArgs(pushNotificationInfo.MessageId))
				];
			}
			else
			{
				actions = [];
			}

			if (actions.Length == 0)
			{
				_log.LogInformation("Push notification '{notificationTitle}' does not support actions: actions are empty", pushNotificationInfo.Title);
			}

			return actions;
		}

		private async Task<bool> ValidateNotification(NotificationCenterPayload payload)
		{
			// The message id and URL checks short-circuit, so the asynchronous content parse runs
			// only for payloads that passed both; the culture check comes last.
			bool valid = ValidateMessageId(payload) &&
				AreActionUrlsValid(payload);

			if (valid)
			{
				valid = await IsContentValid(payload);
			}

			return valid && ValidateCulture(payload);
		}

		private bool ValidateMessageId(NotificationCenterPayload payload)
		{
			// Comparing with false makes a null anywhere in the chain count as a missing id,
			// because null == false is false.
			if (payload.Message?.Data?.Metadata?.MessageId.IsNullOrWhiteSpace() == false)
			{
				return true;
			}

			_log.LogError("Bad push notification content received. Notification message id is null");
			return false;
		}

		private bool ValidateCulture(NotificationCenterPayload payload)
		{
			string? userLocale = payload.Message?.Data?.Event?.Attributes?.UserLocale;
			// A payload without a locale is accepted; otherwise the configured localization
			// culture must contain the locale, ignoring case.
			return userLocale.IsNullOrWhiteSpace() ||
				_options.CurrentValue.LocalizationCulture.ContainsIgnoringCase(userLocale);
		}

		private async Task<bool> IsContentValid(NotificationCenterPayload payload)
		{
			Attributes? attributes = payload.Message?.Data?.Event?.Attributes;
			// Missing attributes fail without calling the parser; otherwise only the parser's
			// success flag is used.
			bool isParsed = attributes is not null
							&& (await ContentParser.TryParseDynamicContent(attributes, _contentMapper, _log)).Item1;
			if (isParsed)
			{
				return true;
			}

			_log.LogError("Bad push notification content received. Cannot parse ContentV2");
			return false;
		}

		private bool AreActionUrlsValid(NotificationCenterPayload payload)
		{
			// A payload without a user notification is rejected, so every toast that is shown has
			// one.
			if (payload.Message?.UserNotification is null)
			{
				return false;
			}

			foreach (Action action in payload.Message.UserNotification.Actions)
			{
				if (action.Url.IsNullOrWhiteSpace() ||
					(!action.Url.StartsWith("lorberel://", StringComparison.Ordinal) &&
					 !_urlValidator.TryValidateUrl(action.Url, out Uri? _)))
				{
					_log.LogError("Bad push notification content received. CTA url is invalid");
					return false;
				}
			}

			return true;
		}

		private static string CreateNotificationActionArgs(Action action, PushNotificationInfo pushNotificationInfo)
		{
			// Each button's arguments carry the message id plus exactly one target: the deeplink
			// itself, or the URL with tracking parameters under a trusted or untrusted open-URL
			// key.
			Dictionary<string, string> notificationActionArgs = new()
			{
				["MessageId"] = pushNotificationInfo.MessageId,
			};

			LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationAnalyticsData analyticsData;
			if (action.Url.StartsWithIgnoringCase("lorberel://"))
			{
				notificationActionArgs.Add(Consts.DeeplinkOpenDeeplink, action.Url);
			}
			else
			{
				string openUrlActionType = pushNotificationInfo.Trusted
					? Consts.DeeplinkActionOpenTrustedUrl
					: Consts.DeeplinkActionOpenUrl;
				notificationActionArgs.Add(openUrlActionType, FormatNotificationUrl(action.Url));
			}

			// The button's analytics action is proceed_ followed by the action name after
			// LeaveOnlyLetters.
			analyticsData = new LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationAnalyticsData(pushNotificationInfo.AnalyticsLabel, "proceed_" + action.Name.LeaveOnlyLetters(), NotificationOrigin.Push)
			{
				ShowAnalytics = pushNotificationInfo.ShowAnalytics,
				InteractionAnalytics = pushNotificationInfo.InteractionAnalytics
			};

			NotificationActionArgs args = new(
				Consts.LorbeRelNotificationCenter,
				notificationActionArgs,
				analyticsData);
			// All the arguments travel as one compressed string, which is the form
			// NotificationAction and Notification take.
			return ObjectCompressor.CompressObject(args);
		}

		private static string CreateExecuteInAppActionArgs(string messageId)
		{
			// Used for the CTA-only button: the message id goes under both the execute-in-app key
			// and MessageId, and no analytics data is attached.
			NotificationActionArgs args = new(
				Consts.LorbeRelNotificationCenter,
				new Dictionary<string, string>
				{
					[Consts.DeeplinkExecuteInApp] = messageId,
					["MessageId"] = messageId,
				},
				null);
			return ObjectCompressor.CompressObject(args);
		}

		private static string GetDefaultClickedAction(string messageId)
		{
			// Body-click arguments for toasts that do not have exactly one action, with no
			// analytics data attached.
			NotificationActionArgs args = new(
				Consts.LorbeRelNotificationCenter,
				new Dictionary<string, string>
				{
					["MessageBodyClicked"] = "1",
					["MessageId"] = messageId
				},
				null);

			return ObjectCompressor.CompressObject(args);
		}

		/// <summary>
		/// Parameters are appended with '&amp;' after an existing query string, or start one with '?' when there is none.
		/// </summary>
		private static string FormatNotificationUrl(string url) =>
			url.AddNonEmptyParameterToLink("utm_medium", "push").AddNonEmptyParameterToLink("utm_source", "windows");

		private async Task CheckClearedToastNotifications(CancellationToken ct)
		{
			// Active toast ids are read once per run and compared as strings with each history
			// item's Id.
			string[] activeNotificationsIds = (await _notificationManager.GetActiveNotificationIds(Consts.LorbeRelNotificationCenter)).ToArray();

			// Reads the whole history from offset zero and keeps only untracked items whose
			// payload parses as a push notification.
			IEnumerable<NotificationCenterHistoryItem> expiredNotifications =
				_ncClient.History.Get(int.MaxValue, 0)
				.Where(item => item.Tracked == AckTrackTypes.None && IsPushNotification(item.NotificationCenterPayload));

			foreach (NotificationCenterHistoryItem notification in expiredNotifications)
			{
				string messageId = notification.Id.ToString();
				// A history item that is not among the active toasts is treated as dismissed and
				// reported to the sink as closed.
				if (!activeNotificationsIds.Contains(messageId))
				{
					// This string already parsed in the filter above, so deserializing it again
					// gives the same payload; the analytics label falls back to the message id
					// when there is no title.
					NotificationCenterPayload? pushPayload = System.Text.Json.JsonSerializer.Deserialize<NotificationCenterPayload>(notification.NotificationCenterPayload);
					_notificationInteractedEventsSink.NotifyAllNotificationClosed(new LorbeRel.Core.Models.ToastNotifications.Notifications.Notification
					{
						MessageId = messageId,
						Group = Consts.LorbeRelNotificationCenter,
						NotificationAnalyticsData = new LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationAnalyticsData(
							(pushPayload?.Message?.UserNotification?.Title ?? messageId).LeaveOnlyLetters(), null, NotificationOrigin.Push)
					});
				}
			}
		}

		private static bool IsPushNotification(NotificationCenterPayload? payload)
			=> payload?.Message?.UserNotification is not null;

		private static bool IsPushNotification(string payload)
		{
			try
			{
				return IsPushNotification(System.Text.Json.JsonSerializer.Deserialize<NotificationCenterPayload>(payload));
			}
			catch
			{
				return false;
			}
		}

		private static TimeSpan GetNotificationClearInterval() => TimeSpan.FromMinutes(5);

		public void Dispose()
		{
			// Releases the periodic task created in the constructor.
			_checkClearedNotificationsTask.Dispose();
		}
	}
}
