/*
 * Turns BreachScanner push payloads into in-app notifications, except while the new dark web
 * monitor is enabled, when the payload is dropped. Each notification uses localized texts, an SVG
 * icon chosen by theme and one action that opens the breach scanner settings through a deep link.
 */
using System.Collections.Generic;
using LorbeRel.Application.Localization;
using LorbeRel.Application.UIServices.Theming;
using LorbeRel.Core.Autofac;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Resources;
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

namespace LorbeRel.Application.UIServices.NotificationCenter;

[RegisterProcessor(ProcessorType.Push)]
public class BreachScannerNotificationProcessor : INotificationProcessor
{
	private readonly IInAppNotificationService _inAppNotificationService;
	private readonly IThemeManager _themeManager;
	private IFeatureConfigFacade _featureConfigFacade;

	private const string UnSafeBreachScannerIconSmallDark =
		"/../Views/BreachScanner/Assets/UnSafeBreachScanner_Dark.svg";

	private const string UnSafeBreachScannerIconSmallLight =
		"/../Views/BreachScanner/Assets/UnSafeBreachScanner_Light.svg";


	public BreachScannerNotificationProcessor(IInAppNotificationService inAppNotificationService,
		IThemeManager themeManager,
		IFeatureConfigFacade featureConfigFacade)
	{
		_featureConfigFacade = featureConfigFacade;
		_inAppNotificationService = inAppNotificationService;
		_themeManager = themeManager;
	}

	public bool CanProcess(NotificationCenterPayload payload)
	{
		return payload.IsOfType(InAppNotificationEventType.BreachScanner);
	}

	/// <summary>
	/// The feature check comes first, so no notification is built or added while the new dark web
	/// monitor is on.
	/// </summary>
	public async Task Process(NotificationCenterPayload payload)
	{
		if (await _featureConfigFacade.IsNewDarkWebMonitorEnabled())
		{
			return;
		}

		var newLeakNotification = CreateNewLeakNotification(payload);

		_inAppNotificationService.AddNotification(newLeakNotification);
	}

	private InAppNotificationData CreateNewLeakNotification(NotificationCenterPayload payload)
	{
		// Expiry is seven days after the current UTC time and Dismissible is false, so the entry
		// stays until it expires. The single action's link is Consts.DeepLinkProtocol followed by
		// breachscannersettings.
		var newLeakNotification = new InAppNotificationData
		{
			AppNotification = new AppNotification
			{
				Body = TranslationKeys.BreachScannerDetectedLeakMessage.GetValue(),
				Title = TranslationKeys.BreachScannerDetectedLeakTitle.GetValue(),
				Icon = GetSmallIcon(),
				IsImageSvg = true,
				Actions = new List<InAppNotificationAction>
				{
					new(TranslationKeys.ReportDetailsButton.GetValue(), TranslationKeys.Learn.GetValue(),
						string.Empty, Consts.DeepLinkProtocol + "breachscannersettings",
						InAppNotificationActionType.OpenAppSettingsDeepLink)
				},
				Expiry = DateTime.UtcNow.AddDays(7),
				Dismissible = false
			},
			Created = DateTime.UtcNow
		};
		// The null-conditional chain leaves MessageId null, instead of throwing, if the payload,
		// message, data or metadata is missing.
		newLeakNotification.MessageId = payload?.Message?.Data?.Metadata?.MessageId;
		// Origin and Type are fixed for every breach notification, whatever the payload holds.
		newLeakNotification.Origin = NotificationOrigin.PollService;
		newLeakNotification.Type = InAppNotificationType.Meta;
		return newLeakNotification;
	}

	private string GetSmallIcon()
	{
		// Every preference value other than Light selects the dark icon, so only an explicit Light
		// preference gets the light one.
		if (_themeManager.GetThemePreference() is not global::LorbeRel.Core.Contracts.Enums.AppThemePreference.Light)
		{
			return UnSafeBreachScannerIconSmallDark;
		}

		return UnSafeBreachScannerIconSmallLight;
	}
}
