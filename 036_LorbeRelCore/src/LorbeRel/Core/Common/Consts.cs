/*
 * Holds fixed values the rest of the program reads by name: properties that forward to
 * ConstResources, compile-time string and integer constants, and read-only TimeSpan and array
 * fields. The forwarding properties are evaluated on every access, so they reflect whatever
 * ConstResources returns at that moment. Const values, by contrast, are copied into every assembly
 * that uses them when it is built, so changing one takes effect only once those assemblies are
 * rebuilt.
 */
using System;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Core.Common;

/// <summary>
/// Built-in defaults shared by the client and the service. Most links come from ConstResources;
/// remotely configured values (RemoteConfigDto) override them.
/// </summary>
public static class Consts
{
    // Links and texts kept in ConstResources.
    public static string AccountSettingsPageDefaultUrl => ConstResources.AccountSettingsPageDefaultURL;
    /// <summary>
    /// Each of these is a property rather than a field, so it reads ConstResources on every call
    /// and caches nothing; renaming a property here does not rename its resource entry.
    /// </summary>
    public static string AndroidAppDefaultUrl => ConstResources.AndroidAppDefaultUrl;
    public static string ApplyticsUrl => ConstResources.ApplyticsEndpoint;
    public static string BrowserExtensionDefaultUrl => ConstResources.BrowserExtensionDefaultUrl;
    public static string CCDetailsUrl => ConstResources.CCDetailsUrl;
    public static string DedicatedIpDashboardUrl => ConstResources.DedicatedIpDashboardUrl;
    public static string DedicatedIpUpsellUrl => ConstResources.DedicatedIpUpsellUrl;
    public static string DedicatedServerProductHubManageUrl => ConstResources.DedicatedServerProductHubManageUrl;
    public static string DedicatedServerProductHubSetupUrl => ConstResources.DedicatedServerProductHubSetupUrl;
    public static string DedicatedServerSetupUrl => ConstResources.DedicatedServerSetupUrl;
    public static string DedicatedServersGetHelpUrl => ConstResources.DedicatedServersGetHelpUrl;
    public static string DedicatedServersLearnMoreUrl => ConstResources.DedicatedServersLearnMoreUrl;
    /// <summary>
    /// This protocol text comes from resources and is separate from the
    /// NotificationCenterProtocolAction const below, which is fixed at build time.
    /// </summary>
    public static string DeepLinkProtocol => ConstResources.DeepLinkProtocol;
    public static string DefaultBillingAlertUrl => ConstResources.DefaultBillingAlertUrl;
    public static string DefaultCheckoutUcpUrl => ConstResources.DefaultCheckoutUcpUrl;
    public static string DefaultCheckoutUrlParams => ConstResources.CheckoutUrlParams;
    public static string DefaultMfaUrl => ConstResources.DefaultMFAUrlWithReplaceValue;
    public static string DownloadLatestVpnUrl => ConstResources.DownloadLatestVpnUrl;
    public static string EnsSessionLimitLearnMoreUrl => ConstResources.EnsSessionLimitLearnMoreUrl;
    public static string FacebookAppId => ConstResources.FacebookAppId;
    public static string ExchangeTokenSegment => ConstResources.ExchangeTokenSegment;
    public static string FendaToIgnoredExceptions => ConstResources.FendaToIgnoredExceptions;
    public static string IosAppDefaultUrl => ConstResources.IosAppDefaultUrl;
    /// <summary>
    /// This is a string, not a bool, so callers compare or parse the resource text themselves.
    /// </summary>
    public static string IsRestrictedVersion => ConstResources.IsRestrictedVersion;
    /// <summary>
    /// Several properties forward a resource with a different name, such as this one, ApplyticsUrl
    /// and VerifierTokenSegment, so a search by the property name alone will not find the resource.
    /// </summary>
    public static string MySubsciptionUrl => ConstResources.MelranexAccountMySubscriptions;
    public static string PngFileExtension => ConstResources.PngFileExtension;
    public static string ReferAFriendFaqLink => ConstResources.ReferAFriendFaqLink;
    public static string ReferAFriendTermsOfServiceLink => ConstResources.ReferAFriendTermsOfServiceLink;
    public static string RestrictedVersionDownloadsPageUrl => ConstResources.RestrictedVersionDownloadsPageUrl;
    public static string ScreenshotTutorialURL => ConstResources.ScreenshotTutorialUrl;
    public static string ServiceConfigurationSection_Settings => ConstResources.ServiceConfigurationSection_Settings;
    public static string SocialMediaRedirectUrl => ConstResources.SocialMediaRedirectUrl;
    public static string SupportCenterCantSignUpUrl => ConstResources.SupportCenterCantSignUpUrl;
    public static string SupportCenterLogInIssuesUrl => ConstResources.SupportCenterLogInIssuesUrl;
    public static string SupportDefaultURL => ConstResources.SupportDefaultURL;
    public static string SupportMelranexAccountDefaultURL => ConstResources.SupportMelranexAccountDefaultURL;
    public static string ThreatProtectionPrivacyPolicyUrl => ConstResources.ThreatProtectionPrivacyPolicyURL;
    public static string UriArgumentSeparator => ConstResources.UriArgumentSeparator;
    public static string ValsaliaAdapterName => ConstResources.ValsaliaAdapterName;
    public static string VerifierTokenSegment => ConstResources.VerifierUriSegment;

    // Defaults with no resource entry.
    public const string DefaultBaseUrl = "https://api.vpn-service.example";
    /// <summary>
    /// The value ends with '/', so a file name can be appended directly.
    /// </summary>
    public const string FeatureConfigBasePath = "https://downloads.cdn.example/configs/feature-configs/";
    public const string ExpiredCreditCardActionUrl = "https://account.example/billing/";
    public const string DarkWebMonitorReviewResolveUrl = "https://account.example/dark-web-monitor/";
    public const string DarkWebMonitorSettingsUrl = "https://account.example/dark-web-monitor/settings/";
    public const string DarkWebMonitorAssetManagementUrl = "https://account.example/dark-web-monitor/assets/";
    // The toast group of notification-center toasts; the same value 067's NotificationCenterInteraction matches them by.
    public const string LorbeRelNotificationCenter = "LorbeRelNotificationCenter";
    public const string MonitorDarkWebAlertsUrl = "https://account.example/monitor/dark-web-alerts/";
    public const string MonitorTransactionAlertsUrl = "https://account.example/monitor/transaction-alerts/";
    public const string MonitorTransactionAndDarkWebAlertsUrl = "https://account.example/monitor/alerts/";
    public const string MonitorNoTransactionOrDarkWebAlerstUrl = "https://account.example/monitor/";
    /// <summary>
    /// This holds the same text as MonitorTransactionMonitoringUrl below; equal string literals are
    /// interned, so the two also compare as one reference.
    /// </summary>
    public const string MonitorTransactionMonitoringOffUrl = "https://account.example/monitor/transaction-monitoring/";
    public const string MonitorSettingsUrl = "https://account.example/monitor/settings/";
    public const string MonitorNoSubscriptionUrl = "https://account.example/plans/monitor/";
    public const string MonitorManageSubscriptionUrl = "https://account.example/billing/subscriptions/";
    public const string MonitorUpgradeUrl = "https://account.example/plans/monitor/upgrade/";
    public const string MonitorTransactionMonitoringUrl = "https://account.example/monitor/transaction-monitoring/";
    public const string MonitorDarkWebAssetManagementUrl = "https://account.example/monitor/assets/";
    public const string MonitorDeprecatedDownloadAppUrl = "https://account.example/downloads/";
    public const string OpenVpnAdapterDescription = "TAP-LorbeRel Windows Adapter";
    public const string MeshnetConfigName = "Meshnet";
    public const string MeshnetConfigProviderKey = "MeshnetConfigProvider";
    public const string UnknownWinDivertRemoveMessage = "Unknown WinDivert type, nothing was removed";
    public const string WindowsDefender = "Windows Defender";
    public const string DcoAdapterName = "LorbeRel DCO";

    /// <summary>
    /// Windows 10 1809 (build 17763), the first build the OpenVPN data channel offload driver supports.
    /// </summary>
    public const int DcoMinSupportedWindowsBuild = 17763;

    /// <summary>
    /// Array.Empty hands back one shared empty array; readonly only stops the field from being
    /// reassigned, and an empty array has no elements to change anyway.
    /// </summary>
    public static readonly string[] DefaultBlockedDomains = Array.Empty<string>();

    /// <summary>
    /// TimeSpan cannot be a C# const, so these are static readonly fields built once when the class
    /// initializes; the two delays are five seconds each, since a TimeSpan carries its own unit.
    /// </summary>
    public static readonly TimeSpan IpAndIspInformationDelayLengthSeconds = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan IspInformationDelayLengthSeconds = TimeSpan.FromSeconds(5);
    /// <summary>
    /// One minute, the same period as MainTabsAvailabilityRecheckPeriod at the end of the class.
    /// </summary>
    public static readonly TimeSpan CurrentProcessMonitorInterval = TimeSpan.FromMinutes(1);
    public static readonly TimeSpan BugsnagCrashReportingDefaultTimeout = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Twenty-four hours, the longest span among these fields.
    /// </summary>
    public static readonly TimeSpan ExpiredCreditCardCheckInterval = TimeSpan.FromHours(24);
    /// <summary>
    /// Thirty seconds; the download default below is ten times longer at five minutes.
    /// </summary>
    public static readonly TimeSpan ApiRequestDefaultTimeout = TimeSpan.FromSeconds(30);
    public static readonly TimeSpan DownloadRequestDefaultTimeout = TimeSpan.FromMinutes(5);

    // Keys of a toast's arguments: the presenters write them and the toast listeners read them.
    public const string DeeplinkOpenDeeplink = "openDeeplink";
    /// <summary>
    /// Writer and reader both take these keys from this one class, so a change reaches both sides
    /// only when both assemblies are rebuilt, because const values are inlined.
    /// </summary>
    public const string DeeplinkActionOpenUrl = "openUrl";
    public const string DeeplinkActionOpenTrustedUrl = "openTrustedUrl";
    public const string DeeplinkExecuteInApp = "executeInApp";
    public const string ActionPublishUiThreadMessage = "publishUiThreadMessage";
    public const string ActionPublishBackendThreadMessage = "publishBackendThreadMessage";
    /// <summary>The protocol the toast activator registers; a toast's arguments start with it and ':' (030's AppModule hands the action center manager the same name).</summary>
    public const string NotificationCenterProtocolAction = "LorbeRel.Notification";
    public const string OrderPageDefaultURL = "https://account.example/plans/";
    public const string MeshnetAddDeviceSidePanelItemId = "MeshnetAddDevice";
    public const string MeshnetSidePanelWindowsItemId = "MeshnetWindowsDevice";
    public const string MeshnetSidePanelMacItemId = "MeshnetMacDevice";
    public const string MeshnetSidePanelLinuxItemId = "MeshnetLinuxDevice";
    public const string Ip4RegexPattern = @"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$";
    public static readonly TimeSpan MainTabsAvailabilityRecheckPeriod = TimeSpan.FromMinutes(1);
}
