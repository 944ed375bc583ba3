/*
 * Evaluates the security of the connected Wi-Fi network and can show an action-center notification
 * offering to enable auto-connect when it is insecure. EvaluateWifiSecurity stores its result in
 * WifiSecurityStatus, and ShowWifiSecNotificationIfWifiIsUnsecure reads that stored value.
 * Evaluation must therefore run first for the notification to match the current network. The
 * Enable button's arguments name EnableAutoConnect, the message Handle receives. Handle records
 * that the feature was introduced, which then blocks further notifications.
 */
using System.ComponentModel;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using Melranex.WiFiSec;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Wifi;
using LorbeRel.Application.Localization.Extensions;
using Consts = LorbeRel.Core.Common.Consts;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.CurrentNetwork;
using LorbeRel.Infrastructure.WifiScanner;
using IWiFiScanner = LorbeRel.Infrastructure.WifiScanner.IWiFiScanner;
using LorbeRel.Core.Tools;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

namespace LorbeRel.Application.Services.WiFi;

public class WifiSecManager : IWifiSecManager, IEventHandler<EnableAutoConnect>
{
    private readonly IAutoConnectPersistedSettings _autoConnector;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IWifiSecConfigStore _wifiSecConfig;
    private readonly TrustedWifi.ITrustedWifiManager _trustedWifiManager;
    private readonly IWiFiScanner _wiFiScanner;
    private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly ILogger<WifiSecManager> _logger;

    public WifiSecManager(
        IAppSettingsManager appSettingsManager,
        IWifiSecConfigStore wifiSecConfig,
        TrustedWifi.ITrustedWifiManager trustedWifiManager,
        IAutoConnectPersistedSettings autoConnector,
        IWiFiScanner wiFiScanner,
        IActionCenterNotificationManager actionCenterNotificationManager,
        IEventFacade eventFacade,
        ICurrentNetwork currentNetwork,
        ICurrentUser currentUser,
        ILogger<WifiSecManager> logger)
    {
        _autoConnector = autoConnector;
        _appSettingsManager = appSettingsManager;
        _wifiSecConfig = wifiSecConfig;
        _trustedWifiManager = trustedWifiManager;
        _wiFiScanner = wiFiScanner;
        _actionCenterNotificationManager = actionCenterNotificationManager;
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _currentNetwork = currentNetwork;
        _logger = logger;
    }

    public WiFiEvaluation WifiSecurityStatus { get; private set; }

    public async Task EvaluateWifiSecurity(NetworkType networkType, NetworkState state)
    {
        var wifiName = await _trustedWifiManager.GetConnectedWifiNetworkSSID();
        // An empty or missing SSID makes the status Unknown without consulting the scanner.
        if (string.IsNullOrWhiteSpace(wifiName))
        {
            WifiSecurityStatus = WiFiEvaluation.Unknown;
            return;
        }

        // When the state is not Connected or the Wi-Fi service is unavailable, WifiSecurityStatus
        // keeps whatever value it had before.
        if (state == NetworkState.Connected && _wiFiScanner.IsWifiServiceAvailable)
        {
            var networkEvaluations = await _wiFiScanner.EvaluateNetwork(wifiName).ConfigureAwait(false);
            if (networkEvaluations == null)
            {
                WifiSecurityStatus = WiFiEvaluation.Unknown;
                return;
            }

            // One non-Secure entry makes the network Insecure. For example, [Secure, Insecure]
            // gives Insecure. An empty result gives Secure, because All is true for an empty
            // sequence.
            var isNetworkSecure = networkEvaluations.All(p => p.Evaluation == WiFiEvaluation.Secure);
            WifiSecurityStatus = isNetworkSecure ? WiFiEvaluation.Secure : WiFiEvaluation.Insecure;
        }
    }

    public async Task ShowWifiSecNotificationIfWifiIsUnsecure()
    {
        try
        {
            var settings = _appSettingsManager.Get();

            var selectedAutoConnectTypes = await _autoConnector.GetSelectedAutoConnectTypes();
            var isWifiSecIntroduced = await _wifiSecConfig.GetIsWifiSecIntroduced();
            // Every condition must hold. Auto-connect must not already include Auto, the feature
            // must not yet have been introduced, onboarding must be done, and a user must be
            // logged in.
            if (_wiFiScanner.IsWifiServiceAvailable &&
                _currentNetwork.IsConnectedToWifi &&
                WifiSecurityStatus == WiFiEvaluation.Insecure &&
                !selectedAutoConnectTypes.Contains(AutoConnectType.Auto) &&
                !isWifiSecIntroduced &&
                settings.OnboardingCompleted &&
                _currentUser.IsLoggedIn())
            {
                ShowWifiSecNcNotification();
            }
        }
        catch (Exception ex) when (ex is LorbeRelCoreException or OperationCanceledException or Win32Exception)
        {
            // Only the listed exception types are logged and swallowed. Any other exception
            // reaches the caller.
            _logger.LogErrorReport(ex, "Error occurred while evaluating WiFi security");
        }
    }

    private void ShowWifiSecNcNotification()
    {
        // The action arguments map the publish-UI-thread-message key to an assembly-qualified type
        // name, so the receiver can resolve the message type. The arguments are compressed into
        // the button's payload.
        var enableWifiSecEventArgs = new NotificationActionArgs("wifisec",
            new Dictionary<string, string>
            {
                { Consts.ActionPublishUiThreadMessage, typeof(EnableAutoConnect).AssemblyQualifiedName },
            },
            new NotificationAnalyticsData(
                label: $"wifisec",
                action: "enable_autoconnect",
                origin: NotificationOrigin.External));

        // The button label is taken from the Enable translation key.
        var enableWifiSecAction = new NotificationAction((TranslationKeys.Enable).GetEnumValue(),
            ObjectCompressor.CompressObject(enableWifiSecEventArgs));

        var dismissWifiSecEventArgs = new NotificationActionArgs("wifisec",
            new Dictionary<string, string>
            {
                { Consts.ActionPublishUiThreadMessage, typeof(DismissWifiSecNotification).AssemblyQualifiedName },
            },
            new NotificationAnalyticsData(
                label: $"wifisec",
                action: "not_now",
                origin: NotificationOrigin.External));

        // The Not now button carries its own foreground, background, hover and pressed colours,
        // and its payload names DismissWifiSecNotification.
        var dismissNotificationAction = new NotificationAction((TranslationKeys.NotNow).GetEnumValue(),
            ObjectCompressor.CompressObject(dismissWifiSecEventArgs),
            foregroundColour: "#ffffff",
            backgroundColour: "#3075bb",
            hoverColour: "#193075bb") { PressedColour = "#263075bb" };

        // The title and content come from translation keys. The notification's own analytics label
        // records that an insecure network was detected.
        var notification = new Notification()
        {
            Actions = new List<NotificationAction>()
            {
                enableWifiSecAction,
                dismissNotificationAction,
            },
            Title = (TranslationKeys.ConnectWithAppTitle).GetEnumValue(),
            Content = (TranslationKeys.ConnectWithAppSubtitle).GetEnumValue(),
            MessageId = "WifiSecNotification",
            NotificationAnalyticsData = new NotificationAnalyticsData(
                label: $"wifisec",
                action: "detected_insecure_wifi",
                origin: NotificationOrigin.External),
        };

        // The show task is not awaited, so this method returns before the notification is
        // displayed. Failures after that point are not seen by the caller's catch.
        _actionCenterNotificationManager.ShowNotificationAsync(notification, NotificationPriority.Reminder).SafeIgnore();
    }

    public async Task Handle(EnableAutoConnect message, CancellationToken cancellationToken)
    {
        // Setting the flag makes ShowWifiSecNotificationIfWifiIsUnsecure skip all later
        // notifications. The cancellation token is not used.
        await _wifiSecConfig.SetIsWifiSecIntroduced(true);
        _eventFacade.PublishAndForget(new AnalyticsEvent(analyticsItemType: UIAnalyticItemType.Button,
            itemName: "enable_autoconnect", fromReference: "wifisec_from_app"));
    }
}
