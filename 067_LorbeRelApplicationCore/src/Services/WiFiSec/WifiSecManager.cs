/*
 * Decides whether the current Wi-Fi network is insecure and, depending on the user's auto-connect
 * choices, shows a one-time Wi-Fi security introduction. EvaluateWifiSecurity sets IsWifiUnsecure,
 * which both Show methods read, so it has to run first for their checks to reflect the current
 * network. If auto-connect on untrusted Wi-Fi is already selected, ShowWifisecIsOnNotification
 * adds an in-app notification and a native toast that point to auto-connect settings. If it is
 * not, ShowWifiSecNotificationIfWifiIsUnsecure shows a toast offering to enable it. The persisted
 * IsWifiSecIntroduced flag gates both paths and is set once the introduction shows or the user
 * picks the enable action, which arrives through HandleAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.WiFiSec;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Interfaces.WifiSec;
using LorbeRel.Core.Messages.Notifications;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Tools;
using LorbeRel.EventFacade.Infrastructure;
using LorbeRel.Resources;
using LorbeRel.Shared;
using AppNotification = LorbeRel.Core.Models.InAppNotifications.AppNotification;

namespace LorbeRel.Application.Core.Services.WiFiSec;

public class WifiSecManager : IWifiSecManager, IHandle<EnableAutoConnectMessage>
{
    private readonly IWiFiMonitor _wifiMonitor;
    private readonly IAutoConnectPersistedSettings _autoConnector;
    private readonly IEventFacade _eventFacade;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly ICrashReporting _crashReporting;
    private readonly IInAppNotificationService _inAppNotificationService;

    public WifiSecManager(IWiFiMonitor wifiMonitor,
        IAppSettingsManager appSettingsManager,
        ITrustedWifiManager trustedWifiManager,
        ICrashReporting crashReporting,
        IInAppNotificationService inAppNotificationService,
        IAutoConnectPersistedSettings autoConnector,
        IEventFacade eventFacade)
    {
        _wifiMonitor = wifiMonitor;
        _appSettingsManager = appSettingsManager;
        _trustedWifiManager = trustedWifiManager;
        _crashReporting = crashReporting;
        _inAppNotificationService = inAppNotificationService;
        _autoConnector = autoConnector;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Holds the result of the last evaluation that ran, and stays false until one does.
    /// </summary>
    public bool IsWifiUnsecure { get; private set; }

    public void EvaluateWifiSecurity()
    {
        // When the device is off Wi-Fi or the monitor service is unavailable, the previous value
        // is left in place rather than cleared.
        if (_trustedWifiManager.IsConnectedToWifi && _wifiMonitor.IsServiceAvailable)
        {
            // The network counts as insecure if any evaluation is other than Secure, and an empty
            // result counts as secure. Example: three results, two Secure and one not, give true.
            IsWifiUnsecure = _wifiMonitor
                .EvaluateNetwork(_trustedWifiManager.GetConnectedWifiNetworkSSID())
                .Any(p => p.Evaluation != WiFiSecurityCriticalLevel.Secure);
        }
    }

    public async Task ShowWifisecIsOnNotification()
    {
        try
        {
            // All three checks are needed, because IsWifiUnsecure alone may still hold a result
            // from an earlier network.
            if (_wifiMonitor.IsServiceAvailable && _trustedWifiManager.IsConnectedToWifi && IsWifiUnsecure)
            {
                // InsecureWifiDetected is published whenever the network is insecure, even after
                // the introduction has already been shown.
                await _eventFacade.Publish(new InsecureWifiDetected());
                if (_autoConnector.SelectedAutoConnectTypes().Contains(AutoConnectType.UntrustedWifi)
                    && !_appSettingsManager.Get().IsWifiSecIntroduced)
                {
                    CreateWifisecIsOnNotification();
                    ShowWifiSecIsOnNativeNotification();
                    // Saving the flag after both notifications limits this introduction to one
                    // showing and also suppresses the prompt in
                    // ShowWifiSecNotificationIfWifiIsUnsecure.
                    _appSettingsManager.Save(x => x.IsWifiSecIntroduced = true);
                }
            }
        }
        catch (Exception ex) when (ex is LorbeRelCoreException or OperationCanceledException or Win32Exception)
        {
            // Only these three exception types are reported and swallowed; any other exception
            // reaches the caller.
            _crashReporting.SendException(ex);
        }
    }

    public async Task ShowWifiSecNotificationIfWifiIsUnsecure()
    {
        try
        {
            if (_wifiMonitor.IsServiceAvailable && _trustedWifiManager.IsConnectedToWifi && IsWifiUnsecure)
            {
                await _eventFacade.Publish(new InsecureWifiDetected());
                // The auto-connect condition is the opposite of ShowWifisecIsOnNotification, so
                // for a given selection at most one of the two can show a notification.
                if (!_autoConnector.SelectedAutoConnectTypes().Contains(AutoConnectType.UntrustedWifi)
                    && !_appSettingsManager.Get().IsWifiSecIntroduced)
                {
                    // The flag is not saved here, so the prompt can show again on later calls
                    // until HandleAsync or ShowWifisecIsOnNotification sets it.
                    ShowWifiSecNcNotification();
                }
            }
        }
        catch (Exception ex) when (ex is LorbeRelCoreException or OperationCanceledException or Win32Exception)
        {
            _crashReporting.SendException(ex);
        }
    }

    private void ShowWifiSecNcNotification()
    {
        // Neither publish in this method is awaited.
        _eventFacade.Publish(new WifiSecShown()).SafeIgnore();

        // Each action carries a compressed NotificationActionArgs whose dictionary names, by
        // assembly-qualified type name under ActionPublishUiThreadMessage, the message to publish
        // on the UI thread when clicked. The first action names EnableAutoConnectMessage, which
        // HandleAsync handles; the second names DismissWifiSecNotificationMessage.
        _eventFacade.PublishOnUIThreadAsync(new ShowNotificationMessage
        {
            Notification = new Notification
            {
                Actions = new List<NotificationAction>
                {
                    new(TranslationKeys.NotificationActionStartEditing.GetValue(),
                        ObjectCompressor.CompressObject(new NotificationActionArgs("WifiSec",
                                new Dictionary<string, string>
                                {
                                    {
                                        Consts.ActionPublishUiThreadMessage,
                                        typeof(EnableAutoConnectMessage).AssemblyQualifiedName!
                                    }
                                },
                                new NotificationAnalyticsData("471asck346", "wifisec", "enable_autoconnect")))),

                    new(TranslationKeys.A8cNotifyMeLater.GetValue(),
                        ObjectCompressor.CompressObject(new NotificationActionArgs("WifiSec",
                            new Dictionary<string, string>
                            {
                                {
                                    Consts.ActionPublishUiThreadMessage,
                                    typeof(DismissWifiSecNotificationMessage).AssemblyQualifiedName!
                                }
                            }, new NotificationAnalyticsData("471asck346", "wifisec", "not_now"))),
                        "#3075bb", "#193075bb", "#263075bb")
                },
                Title = TranslationKeys.CommonBuffaloWifi.GetValue(),
                Content = TranslationKeys.DinLorberelUntrustedWifiDetected.GetValue(),
                MessageId = "WifiSecNotification",
                NotificationAnalyticsData =
                    new NotificationAnalyticsData("471asck346", "wifisec", "detected_insecure_wifi")
            },
            DispatcherPriority = 2
        });
    }

    private void CreateWifisecIsOnNotification()
    {
        // The action opens the auto-connect settings through a deeplink.
        var action = new InAppNotificationAction(
            TranslationKeys.CommonSettings.GetValue(),
            TranslationKeys.CommonSettings.GetValue(),
            string.Empty,
            "lorberel://autoconnectSettings",
            InAppNotificationActionType.Deeplink
        );

        // The notification expires seven days after it is created and the user can dismiss it.
        AppNotification appNotification = new()
        {
            Title = TranslationKeys.DinSettingsUpdatedTitle.GetValue(),
            Headline = TranslationKeys.DinSettingsUpdatedTitle.GetValue(),
            Body = TranslationKeys.DinDidYouKnowWhenYouTab.GetValue(),
            MainBodyText = TranslationKeys.DinDidYouKnowWhenYouTab.GetValue(),
            Icon = "\\..\\Resources\\Assets\\Images\\install-update.png",
            Expiry = DateTime.UtcNow.AddDays(7),
            Dismissible = true,
            GALabel = "wifisec",
            Actions = new[] { action }
        };

        // Every call gets a fresh Id and MessageId, and the entry is stored already in the Seen
        // state as a Promo.
        var data = new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.Seen,
            Type = InAppNotificationType.Promo,
            AppNotification = appNotification
        };

        _inAppNotificationService.AddNotification(data);
    }

    private void ShowWifiSecIsOnNativeNotification()
    {
        _eventFacade.Publish(new WifiSecShown()).SafeIgnore();

        // Uses the same MessageId as the prompt in ShowWifiSecNcNotification, but its single
        // action opens auto-connect settings by deeplink instead of publishing a message.
        _eventFacade.PublishOnUIThreadAsync(new ShowNotificationMessage { Notification = new Notification()
        {
            Actions = new List<NotificationAction>
            {
                new(TranslationKeys.CommonSettings.GetValue(),
                    ObjectCompressor.CompressObject(new NotificationActionArgs("WifiSec",
                        new Dictionary<string, string>
                        {
                            {
                                Consts.DeeplinkOpenDeeplink, "lorberel://autoconnectSettings"
                            }
                        },
                        new NotificationAnalyticsData("471asck346", "wifisec", "manage_settings"))))
            },
            Title = TranslationKeys.DinSettingsUpdatedTitle.GetValue(),
            Content = TranslationKeys.DinDidYouKnowWhenYouTab.GetValue(),
            MessageId = "WifiSecNotification",
            NotificationAnalyticsData =
                new NotificationAnalyticsData("471asck346", "wifisec", "detected_insecure_wifi")
        } });
    }

    public async Task HandleAsync(EnableAutoConnectMessage message, CancellationToken cancellationToken)
    {
        // Reached when the user picks the prompt's enable action. It records the event and marks
        // the introduction as done, but does not itself change the auto-connect settings.
        await _eventFacade.Publish(new WifiSecEnableShown());
        _appSettingsManager.Save(s => s.IsWifiSecIntroduced = true);
    }
}
