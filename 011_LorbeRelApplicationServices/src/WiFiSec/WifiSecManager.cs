/*
 * Judges whether the connected Wi-Fi network is safe and, when several conditions all hold, raises
 * an action-center toast offering to enable auto-connect for unsafe Wi-Fi. EvaluateWifiSecurity
 * must run before ShowWifiSecNotificationIfWifiIsUnsecure, because the latter only reads the
 * WifiSecurityStatus the former stores. Each toast button carries compressed arguments naming a
 * message type to publish on the UI thread. When EnableAutoConnect arrives, Handle records in
 * settings that the feature was introduced, which stops later toasts, and publishes an analytics
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Interfaces.TrustedWifi;
using LorbeRel.Core.Interfaces.WifiSec;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.WifiScanner;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.WiFiSec;

public class WifiSecManager : IWifiSecManager, IEventHandler<EnableAutoConnect>
{
    private readonly IAutoConnectPersistedSettings _autoConnector;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly ICrashReporting _crashReporting;
    private readonly IWiFiScanner _wiFiScanner;
    private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private readonly ICurrentNetwork _currentNetwork;

    public WifiSecManager(
        IAppSettingsManager appSettingsManager,
        ITrustedWifiManager trustedWifiManager,
        ICrashReporting crashReporting,
        IAutoConnectPersistedSettings autoConnector,
        IWiFiScanner wiFiScanner,
        IActionCenterNotificationManager actionCenterNotificationManager,
        IEventFacade eventFacade,
        ICurrentNetwork currentNetwork,
        ICurrentUser currentUser)
    {
        _autoConnector = autoConnector;
        _appSettingsManager = appSettingsManager;
        _trustedWifiManager = trustedWifiManager;
        _crashReporting = crashReporting;
        _wiFiScanner = wiFiScanner;
        _actionCenterNotificationManager = actionCenterNotificationManager;
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _currentNetwork = currentNetwork;
    }

    /// <summary>
    /// Written only by EvaluateWifiSecurity, so it keeps the enum's default value until the first
    /// evaluation runs.
    /// </summary>
    public WiFiEvaluation WifiSecurityStatus { get; private set; }

    public async Task EvaluateWifiSecurity(NetworkType networkType, NetworkState state)
    {
        var currentSSID = await _trustedWifiManager.GetConnectedWifiNetworkSSID();
        // An empty or whitespace SSID is taken to mean the machine is not on Wi-Fi.
        if (string.IsNullOrWhiteSpace(currentSSID))
        {
            WifiSecurityStatus = WiFiEvaluation.NoWiFiAccessPoint;
            return;
        }

        // If the network is not Available or the scanner service is down, the status is left as it
        // was from the previous evaluation.
        if (state == NetworkState.Available && _wiFiScanner.IsWifiServiceAvailable)
        {
            var wifiEvaluation = await _wiFiScanner.EvaluateNetwork(currentSSID).ConfigureAwait(false);
            // A null scan result is treated the same as having no access point.
            if (wifiEvaluation is null)
            {
                WifiSecurityStatus = WiFiEvaluation.NoWiFiAccessPoint;
                return;
            }

            // Every evaluated entry must be NetworkIsSafe: entries [Safe, Safe] give
            // NetworkIsSafe, while [Safe, NotSafe] give NetworkIsNotSafe. An empty result counts
            // as safe, because All is true on an empty sequence.
            var isSecure = wifiEvaluation.All(p => p.Evaluation == WiFiEvaluation.NetworkIsSafe);

            WifiSecurityStatus = isSecure ? WiFiEvaluation.NetworkIsSafe : WiFiEvaluation.NetworkIsNotSafe;
        }
    }

    public void ShowWifiSecNotificationIfWifiIsUnsecure()
    {
        try
        {
            var settings = _appSettingsManager.Get();
            // The toast is shown only for a known-unsafe network, when the unsafe-Wi-Fi
            // auto-connect type is not already selected, the feature has not been introduced,
            // onboarding is done and a user is logged in.
            if (_wiFiScanner.IsWifiServiceAvailable &&
               _currentNetwork.IsConnectedToWifi &&
               WifiSecurityStatus == WiFiEvaluation.NetworkIsNotSafe &&
               !_autoConnector.SelectedAutoConnectTypes().Contains(AutoConnectType.WiFiUnsafe) &&
               !settings.IsWifiSecIntroduced &&
               settings.OnboardingCompleted &&
               _currentUser.IsLoggedIn())
            {
                ShowWifiSecNcNotification();
            }
        }
        catch (Exception e) when (e is LorbeRelCoreException
           or OperationCanceledException
           or Win32Exception)
        {
            _crashReporting.SendException(e, true, true);
        }
    }

    private void ShowWifiSecNcNotification()
    {
        // The assembly-qualified type name tells the notification handler which message to publish
        // when the user presses this button.
        NotificationActionArgs showAutoConnectConfirmationUiActionArgs = new(
            "wifisec",
            new Dictionary<string, string>
            {
                {
                    Consts.ActionPublishUiThreadMessage,
                    typeof(EnableAutoConnect).AssemblyQualifiedName
                }
            },
            new NotificationAnalyticsData("wifisec", "enable_autoconnect"));

        // The arguments are compressed into the button's payload, so the receiving side must
        // decompress them into NotificationActionArgs.
        var enableAutoConnectAction = new NotificationAction(
            TranslationKeys.NotificationSecureWifiButton.GetEnumValue(), ObjectCompressor.CompressObject(showAutoConnectConfirmationUiActionArgs));

        // The second button publishes DismissWifiSecNotification instead of EnableAutoConnect, and
        // it has its own analytics label.
        NotificationActionArgs dismissWifiSecNcNotificationActionArgs = new(
            "wifisec",
            new Dictionary<string, string>
            {
                {
                    Consts.ActionPublishUiThreadMessage,
                    typeof(DismissWifiSecNotification).AssemblyQualifiedName
                }
            },
            new NotificationAnalyticsData("wifisec", "not_now"));

        var dismissWifiSecNcNotificationAction = new NotificationAction(
            TranslationKeys.NotificationCurrentNetworkButton.GetEnumValue(), ObjectCompressor.CompressObject(dismissWifiSecNcNotificationActionArgs), "#3075bb", "#193075bb", "#263075bb");

        // The fixed MessageId identifies this toast among other notifications.
        var wifiSecNcNotification = new Notification
        {
            Actions = new List<NotificationAction> { enableAutoConnectAction, dismissWifiSecNcNotificationAction },
            Title = TranslationKeys.NotificationSecureWifiTitle.GetEnumValue(),
            Content = TranslationKeys.NotificationSecureWifiText.GetEnumValue(),
            MessageId = "WifiSecNotification",
            NotificationAnalyticsData = new NotificationAnalyticsData("wifisec", "detected_insecure_wifi")
        };

        // The task is not awaited; SafeIgnore is applied to it, so this method returns before the
        // toast is shown.
        _actionCenterNotificationManager.ShowNotificationAsync(wifiSecNcNotification, NotificationReRaisingStrategy.ReRaiseOnNewToken)
            .SafeIgnore();
    }

    /// <summary>
    /// Reached when EnableAutoConnect is published, for example from the toast's first button. The
    /// shown code does not change the auto-connect types; it only records the introduction and
    /// sends analytics.
    /// </summary>
    public Task Handle(EnableAutoConnect message, CancellationToken cancellationToken)
    {
        // Setting IsWifiSecIntroduced makes the settings check in
        // ShowWifiSecNotificationIfWifiIsUnsecure fail from now on, so the toast is not raised
        // again.
        _appSettingsManager.Save(s => s.IsWifiSecIntroduced = true);

        // The analytics event is published without waiting for it, so the handler can return a
        // completed task at once.
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Notification,
            "enable_autoconnect",
            "wifisec_from_app"));
        return Task.CompletedTask;
    }
}
