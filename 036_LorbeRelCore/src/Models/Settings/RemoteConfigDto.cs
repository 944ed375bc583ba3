/*
 * Defines a settings object shaped for the Microsoft.Extensions.Configuration binder. The binder
 * matches each public settable property to one configuration key: the text in its
 * ConfigurationKeyName attribute if it has one, otherwise the property name. Matching is
 * case-insensitive. Field initializers run first when the object is constructed, and the binder
 * then overwrites only the properties whose keys are present, so every initializer acts as the
 * fallback for a missing key. Defaults come from Consts, ConstResources or inline literals, and
 * the type holds no logic or shared state beyond these values.
 */
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Options.Localized;
using LorbeRel.Core.Common;
using LorbeRel.Resources.Properties;
using System;

namespace LorbeRel.Core.Models.Settings
{
    /// <summary>
    /// Plain data holder with an implicit parameterless constructor, which a binder needs to create
    /// it. Each new instance gets fresh default values, including its own LocalizedJsonString
    /// objects, so changing one instance's properties does not touch another's.
    /// </summary>
    public class RemoteConfigDto
    {
        /// <summary>
        /// Bound under its own property name. It holds one string rather than a collection, so how
        /// entries are separated is decided by whatever code reads it, not by this type.
        /// </summary>
        public string ErrorsToIgnoreFendaTo { get; set; } = Consts.FendaToIgnoredExceptions;

        /// <summary>
        /// Has no initializer, so it stays null until the key is configured; any reader must handle
        /// null.
        /// </summary>
        public string BlockedEndpoints { get; set; }

        /// <summary>
        /// The binder converts this text with TimeSpan parsing, not as a number of seconds. For
        /// example, "00:00:45" gives 45 seconds, while a bare "45" parses as 45 days.
        /// </summary>
        public TimeSpan IpAndIspInformationDelayLengthSeconds { get; set; } = Consts.IpAndIspInformationDelayLengthSeconds;

        /// <summary>
        /// Has the same TimeSpan text format as the property above but its own Consts default, so
        /// the two delays can differ.
        /// </summary>
        public TimeSpan IspInformationDelayLengthSeconds { get; set; } = Consts.IspInformationDelayLengthSeconds;

        /// <summary>
        /// Has no initializer and stays null when unconfigured, unlike KnownDateFormats further
        /// down, which defaults to an empty string.
        /// </summary>
        public string KnownTimeFormats { get; set; }

        /// <summary>
        /// Also null until configured, so code reading time formats may see null here and in
        /// KnownTimeFormats.
        /// </summary>
        public string KnownMiddayDesignators { get; set; }

        /// <summary>
        /// This shares its default constant with ErrorsToIgnoreFendaTo. Changing that constant
        /// changes both the message filter and the exception-type filter at once.
        /// </summary>
        public string ExceptionTypesToIgnoreFendaTo { get; set; } = Consts.FendaToIgnoredExceptions;

        /// <summary>
        /// Defaults to an empty string rather than a Consts value, so an unconfigured instance
        /// still holds a non-null string for this message filter.
        /// </summary>
        public string ErrorsToIgnoreBugsnag { get; set; } = string.Empty;

        /// <summary>
        /// Uses the same empty-string default as ErrorsToIgnoreBugsnag, so both filters start empty
        /// but never null.
        /// </summary>
        public string ExceptionTypesToIgnoreBugsnag { get; set; } = string.Empty;

        /// <summary>
        /// The binder reads the key "upsell_androidAppUrl", not the property name. Renaming the
        /// property leaves binding unchanged, but editing the attribute text moves the value to a
        /// different key.
        /// </summary>
        [ConfigurationKeyName("upsell_androidAppUrl")]
        public string UpsellAndroidAppUrl { get; set; } = Consts.AndroidAppDefaultUrl;

        /// <summary>
        /// Bound from "upsell_iosAppUrl" and falls back to the Consts default when that key is
        /// absent.
        /// </summary>
        [ConfigurationKeyName("upsell_iosAppUrl")]
        public string UpsellIosAppUrl { get; set; } = Consts.IosAppDefaultUrl;

        /// <summary>
        /// Wraps a single Consts value in a new LocalizedJsonString. The key it binds from is
        /// "upsell_BrowserExtensionUrl", which mixes casing, but matching ignores case anyway.
        /// </summary>
        [ConfigurationKeyName("upsell_BrowserExtensionUrl")]
        public LocalizedJsonString UpsellBrowserExtensionUrl { get; set; } = new LocalizedJsonString(Consts.BrowserExtensionDefaultUrl);

        /// <summary>
        /// This is bound from "lorbeRel_support", while LorbeRelSupportCenter binds under its own
        /// name. Both default to the same URL but can be configured apart.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_support")]
        public string LorbeRelSupport { get; set; } = Consts.SupportDefaultURL;

        /// <summary>
        /// Has no ConfigurationKeyName, so its key is simply "LorbeRelSupportCenter".
        /// </summary>
        public string LorbeRelSupportCenter { get; set; } = Consts.SupportDefaultURL;

        /// <summary>
        /// Bound under its own name and falls back to a support URL constant of its own, not to
        /// SupportDefaultURL.
        /// </summary>
        public string LorbeRelSupportCenterMelranexAccount { get; set; } = Consts.SupportMelranexAccountDefaultURL;

        /// <summary>
        /// Support page shown when split tunnelling is unavailable; defaults to the support center.
        /// </summary>
        public string LorbeRelSupportCenterCalvoTra { get; set; } = Consts.SupportDefaultURL;

        /// <summary>
        /// Each key in this run of lorbeRel_ attributes is spelled independently of its property
        /// name. Search by the attribute text when tracing where a configured value lands.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_screenshotTutorial")]
        public string LorbeRelScreenshotTutorial { get; set; } = Consts.ScreenshotTutorialURL;

        /// <summary>
        /// Key "my_subscriptionGeneralUrl"; the default comes from Consts.MySubsciptionUrl, spelled
        /// as it stands there.
        /// </summary>
        [ConfigurationKeyName("my_subscriptionGeneralUrl")]
        public string MySubscriptionGeneralUrl { get; set; } = Consts.MySubsciptionUrl;

        /// <summary>
        /// The key ends in "BaseUrl" while the property name ends in "Url". Configuration sources
        /// must use the attribute spelling for this value to bind.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_billingAlertBaseUrl")]
        public string LorbeRelBillingAlertUrl { get; set; } = Consts.DefaultBillingAlertUrl;

        /// <summary>
        /// Bound from "lorbeRel_ccdetailsBaseUrl"; the property name drops the "BaseUrl" suffix, so
        /// the key and the name differ.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_ccdetailsBaseUrl")]
        public string LorbeRelCcdetails { get; set; } = Consts.CCDetailsUrl;

        /// <summary>
        /// This property and the next one each bind to their own dedicatedIp key and fall back to
        /// separate Consts defaults.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_dedicatedIpUpsellUrl")]
        public string LorbeRelDedicatedIpUpsellUrl { get; set; } = Consts.DedicatedIpUpsellUrl;

        [ConfigurationKeyName("lorbeRel_dedicatedIpDashboardUrl")]
        public string LorbeRelDedicatedIpDashboardUrl { get; set; } = Consts.DedicatedIpDashboardUrl;

        /// <summary>
        /// This property and the next one take their keys and defaults in the same pattern as the
        /// dedicated IP pair above.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_dedicatedServersGetHelpUrl")]
        public string LorbeRelDedicatedServersGetHelpUrl { get; set; } = Consts.DedicatedServersGetHelpUrl;

        [ConfigurationKeyName("lorbeRel_dedicatedServersLearnMoreUrl")]
        public string LorbeRelDedicatedServersLearnMoreUrl { get; set; } = Consts.DedicatedServersLearnMoreUrl;

        /// <summary>
        /// Key "lorbeRel_ensSessionLimitLearnMoreUrl" with a Consts fallback.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_ensSessionLimitLearnMoreUrl")]
        public string LorbeRelEnsSessionLimitLearnMoreUrl { get; set; } = Consts.EnsSessionLimitLearnMoreUrl;

        /// <summary>
        /// The colon in the key is a configuration path separator, so the binder looks up the child
        /// "DedicatedServerSetupUrl" inside a "Products" section. In JSON that is
        /// {"Products":{"DedicatedServerSetupUrl":"..."}}; a flat provider can supply the key
        /// "Products:DedicatedServerSetupUrl".
        /// </summary>
        [ConfigurationKeyName("Products:DedicatedServerSetupUrl")]
        public string DedicatedServerSetupUrl { get; set; } = Consts.DedicatedServerSetupUrl;

        /// <summary>
        /// Read from the same "Products" section as the property above; only the child key differs.
        /// </summary>
        [ConfigurationKeyName("Products:DedicatedServerProductHubSetupUrl")]
        public string DedicatedServerProductHubSetupUrl { get; set; } = Consts.DedicatedServerProductHubSetupUrl;

        /// <summary>
        /// Also a "Products" child, so all three product-hub values must be nested under that one
        /// section to bind.
        /// </summary>
        [ConfigurationKeyName("Products:DedicatedServerProductHubManageUrl")]
        public string DedicatedServerProductHubManageUrl { get; set; } = Consts.DedicatedServerProductHubManageUrl;

        /// <summary>
        /// The default comes from ConstResources, the resources class, rather than Consts, and the
        /// value binds under the property name.
        /// </summary>
        public string WhitelistedNotificationDomains { get; set; } = ConstResources.WhitelistedDomains;

        /// <summary>
        /// Key "checkout_ucp"; the value is kept apart from CheckoutUrlParams below, which binds
        /// under its own name.
        /// </summary>
        [ConfigurationKeyName("checkout_ucp")]
        public string CheckoutUcp { get; set; } = Consts.DefaultCheckoutUcpUrl;

        /// <summary>
        /// Bound by property name, with a Consts default that is independent of CheckoutUcp.
        /// </summary>
        public string CheckoutUrlParams { get; set; } = Consts.DefaultCheckoutUrlParams;

        /// <summary>
        /// Holds the text exactly as configured or defaulted. No substitution happens in this type.
        /// </summary>
        public string MfaGeneralUrlWithReplaceValue { get; set; } = Consts.DefaultMfaUrl;

        /// <summary>
        /// Key "lorbeRel_accountSettings"; the default is a new LocalizedJsonString built from a
        /// Consts page URL.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_accountSettings")]
        public LocalizedJsonString LorbeRelAccountSettings { get; set; } = new LocalizedJsonString(Consts.AccountSettingsPageDefaultUrl);

        /// <summary>
        /// Typed as a plain string despite its name, so it carries one value with no
        /// LocalizedJsonString wrapper.
        /// </summary>
        public string ThreatProtectionPrivacyPolicyUrlLocalized { get; set; } = Consts.ThreatProtectionPrivacyPolicyUrl;

        /// <summary>
        /// This property and the next one are LocalizedJsonString values bound from referAFriend_
        /// keys, each built from its own Consts default.
        /// </summary>
        [ConfigurationKeyName("referAFriend_faqLink")]
        public LocalizedJsonString ReferAFriendFaqLink { get; set; } = new LocalizedJsonString(Consts.ReferAFriendFaqLink);

        [ConfigurationKeyName("referAFriend_termsOfServiceLink")]
        public LocalizedJsonString ReferAFriendTermsOfServiceLink { get; set; } = new LocalizedJsonString(Consts.ReferAFriendTermsOfServiceLink);

        /// <summary>
        /// Has no ConfigurationKeyName, so its key is "SocialMediaRedirectUrl"; the default is
        /// built from a Consts value.
        /// </summary>
        public LocalizedJsonString SocialMediaRedirectUrl { get; set; } = new LocalizedJsonString(Consts.SocialMediaRedirectUrl);

        /// <summary>
        /// Uses the same TimeSpan text format as the delays above, e.g. "00:05:00" for five
        /// minutes.
        /// </summary>
        public TimeSpan CurrentProcessMonitoringInterval { get; set; } = Consts.CurrentProcessMonitorInterval;

        /// <summary>
        /// A TimeSpan timeout with a Consts default; a configured value must parse as TimeSpan
        /// text.
        /// </summary>
        public TimeSpan BugsnagCrashReportingTimeout { get; set; } = Consts.BugsnagCrashReportingDefaultTimeout;

        /// <summary>
        /// The interval uses TimeSpan text and falls back to Consts.ExpiredCreditCardCheckInterval.
        /// </summary>
        public TimeSpan ExpiredCreditCardCheckInterval { get; set; } = Consts.ExpiredCreditCardCheckInterval;

        /// <summary>
        /// Unsigned 64-bit with a literal default of 60. Text such as "-5" or "abc" cannot convert,
        /// and the binder reports a failed conversion instead of keeping 60.
        /// </summary>
        public ulong UpdaterPollIntervalInMinutes { get; set; } = 60;

        /// <summary>
        /// Key "analytics_endpoint", with a Consts default named ApplyticsUrl.
        /// </summary>
        [ConfigurationKeyName("analytics_endpoint")]
        public string AnalyticsEndpoint { get; set; } = Consts.ApplyticsUrl;

        /// <summary>
        /// Defaults to an empty string, so an unconfigured map name is "" rather than null.
        /// </summary>
        public string RemoteMapName { get; set; } = string.Empty;

        /// <summary>
        /// The key "expiredCreditCardActionBaseUrl" has no prefix and differs from the property
        /// name by the "Base" part.
        /// </summary>
        [ConfigurationKeyName("expiredCreditCardActionBaseUrl")]
        public string ExpiredCreditCardActionUrl { get; set; } = Consts.ExpiredCreditCardActionUrl;

        /// <summary>
        /// Literal integer default of 1; the day unit comes only from the name, and nothing in this
        /// type checks the range.
        /// </summary>
        public int MapClusterConfigExpirationInDays { get; set; } = 1;
        /// <summary>
        /// Literal integer default of 5, in seconds according to the name; zero or negative values
        /// would bind without complaint here.
        /// </summary>
        public int MapClusterConfigDownloadTimeoutInSeconds { get; set; } = 5;
        /// <summary>
        /// Defaults to an empty string, unlike KnownTimeFormats and KnownMiddayDesignators, which
        /// start as null.
        /// </summary>
        public string KnownDateFormats { get; set; } = string.Empty;

        /// <summary>
        /// The default comes from ConstResources, and the value binds under the property name.
        /// </summary>
        public string PostQuantumCryptographySettingLearnMoreUrl { get; set; } = ConstResources.PostQuantumCryptographySettingLearnMoreUrl;

        [Obsolete("TODO WVPN-28177 Delete")]
        [ConfigurationKeyName("darkWebMonitor_selectPlanUrl")]
        public string DarkWebMonitorSelectPlanUrl { get; set; } = "https://account.example/plans/vpn/?utm_medium=app&utm_source=vpn-windows&utm_campaign=dwm_home-subscribe&nm=app&ns=vpn-windows&nc=dwm_home-subscribe";

        /// <summary>
        /// The default is an inline literal rather than a constant, so changing the fallback means
        /// editing this line.
        /// </summary>
        [ConfigurationKeyName("darkWebMonitor_addEmailsUrl")]
        public string DarkWebMonitorAddEmailAddressesUrl { get; set; } = "https://account.example/dark-web-monitor/assets/?utm_medium=app&utm_source=vpn-windows&utm_campaign=dwm_home-add_emails&nm=app&ns=vpn-windows&nc=dwm_home-add_emails";

        /// <summary>
        /// Key "darkWebMonitor_reviewResolveUrl", with a Consts fallback.
        /// </summary>
        [ConfigurationKeyName("darkWebMonitor_reviewResolveUrl")]
        public string DarkWebMonitorReviewResolveUrl { get; set; } = Consts.DarkWebMonitorReviewResolveUrl;

        [Obsolete("TODO WVPN-28177 Delete")]
        [ConfigurationKeyName("darkWebMonitor_settingsUrl")]
        public string DarkWebMonitorSettingsUrl { get; set; } = Consts.DarkWebMonitorSettingsUrl;

        [Obsolete("TODO WVPN-28177 Delete")]
        [ConfigurationKeyName("darkWebMonitor_assetManagementUrl")]
        public string DarkWebMonitorAssetManagementUrl { get; set; } = Consts.DarkWebMonitorAssetManagementUrl;

        /// <summary>
        /// Each monitor_ key from here down binds to one property with its own Consts default.
        /// Their keys are independent, so configuring one never changes another.
        /// </summary>
        [ConfigurationKeyName("monitor_darkWebAlertsUrl")]
        public string MonitorDarkWebAlertsUrl { get; set; } = Consts.MonitorDarkWebAlertsUrl;

        [ConfigurationKeyName("monitor_transactionAlertsUrl")]
        public string MonitorTransactionAlertsUrl { get; set; } = Consts.MonitorTransactionAlertsUrl;

        [ConfigurationKeyName("monitor_transactionAndDarkWebAlertsUrl")]
        public string MonitorTransactionAndDarkWebAlertsUrl { get; set; } = Consts.MonitorTransactionAndDarkWebAlertsUrl;

        /// <summary>
        /// The key text and the property name share the spelling "Alerst". Configuration must use
        /// exactly this key text, apart from letter case, for the value to bind.
        /// </summary>
        [ConfigurationKeyName("monitor_noTransactionOrDarkWebAlerstUrl")]
        public string MonitorNoTransactionOrDarkWebAlerstUrl { get; set; } = Consts.MonitorNoTransactionOrDarkWebAlerstUrl;

        [ConfigurationKeyName("monitor_transactionMonitoringOffUrl")]
        public string MonitorTransactionMonitoringOffUrl { get; set; } = Consts.MonitorTransactionMonitoringOffUrl;

        /// <summary>
        /// Key "monitor_settingsUrl", which is separate from the darkWebMonitor_settingsUrl key
        /// above.
        /// </summary>
        [ConfigurationKeyName("monitor_settingsUrl")]
        public string MonitorSettingsUrl { get; set; } = Consts.MonitorSettingsUrl;

        [ConfigurationKeyName("monitor_noSubscriptionUrl")]
        public string MonitorNoSubscriptionUrl { get; set; } = Consts.MonitorNoSubscriptionUrl;

        /// <summary>
        /// This property and the next one follow the same pattern: a monitor_ key and a matching
        /// Consts default.
        /// </summary>
        [ConfigurationKeyName("monitor_manageSubscriptionUrl")]
        public string MonitorManageSubscriptionUrl { get; set; } = Consts.MonitorManageSubscriptionUrl;

        [ConfigurationKeyName("monitor_upgradeUrl")]
        public string MonitorUpgradeUrl { get; set; } = Consts.MonitorUpgradeUrl;

        /// <summary>
        /// Key "monitor_transactionMonitoringUrl"; it differs from
        /// "monitor_transactionMonitoringOffUrl" above only by the "Off" part, so check which key
        /// is meant.
        /// </summary>
        [ConfigurationKeyName("monitor_transactionMonitoringUrl")]
        public string MonitorTransactionMonitoringUrl { get; set; } = Consts.MonitorTransactionMonitoringUrl;

        /// <summary>
        /// Key "monitor_dwmAssetManagementUrl"; the property name spells that part out in full.
        /// </summary>
        [ConfigurationKeyName("monitor_dwmAssetManagementUrl")]
        public string MonitorDarkWebAssetManagementUrl { get; set; } = Consts.MonitorDarkWebAssetManagementUrl;

        /// <summary>
        /// Key "monitor_deprecatedDownloadAppUrl", with a Consts fallback.
        /// </summary>
        [ConfigurationKeyName("monitor_deprecatedDownloadAppUrl")]
        public string MonitorDeprecatedDownloadAppUrl { get; set; } = Consts.MonitorDeprecatedDownloadAppUrl;

        /// <summary>
        /// The inline default is a JSON object with twelve culture keys, from en-US to zh-TW. Each
        /// key maps to one URL, and zh-CN and zh-TW map to the same path. Adding a language means
        /// adding a key in this same culture-name style.
        /// </summary>
        [ConfigurationKeyName("settings_termsOfServiceUrl")]
        public LocalizedJsonString SettingsTermsOfServiceUrlLocalized { get; set; } = new LocalizedJsonString("{ \"en-US\":\"https://account.example/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"de-DE\":\"https://account.example/de/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"es-ES\":\"https://account.example/es/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"fr-FR\":\"https://account.example/fr/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"it-IT\":\"https://account.example/it/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"ja-JP\":\"https://account.example/ja/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"nl-NL\":\"https://account.example/nl/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"pl-PL\":\"https://account.example/pl/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"pt-BR\":\"https://account.example/pt/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"sv-SE\":\"https://account.example/sv/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"zh-CN\":\"https://account.example/zh/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\", \"zh-TW\":\"https://account.example/zh/legal/terms-of-service/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-terms_of_service&nm=app&ns=vpn-windows&nc=settings-terms_of_service\" }");

        /// <summary>
        /// Uses the same twelve culture keys as the terms-of-service default above, each pointing
        /// to a subscription-terms URL.
        /// </summary>
        [ConfigurationKeyName("settings_autoRenewalTerms")]
        public LocalizedJsonString SettingsAutoRenewalTermsUrlLocalized { get; set; } = new LocalizedJsonString("{ \"en-US\":\"https://account.example/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"de-DE\":\"https://account.example/de/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"es-ES\":\"https://account.example/es/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"fr-FR\":\"https://account.example/fr/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"it-IT\":\"https://account.example/it/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"ja-JP\":\"https://account.example/ja/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"nl-NL\":\"https://account.example/nl/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"pl-PL\":\"https://account.example/pl/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"pt-BR\":\"https://account.example/pt/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"sv-SE\":\"https://account.example/sv/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"zh-CN\":\"https://account.example/zh/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\", \"zh-TW\":\"https://account.example/zh/legal/terms-of-service/subscription/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-auto_renewal&nm=app&ns=vpn-windows&nc=settings-auto_renewal\" }");

        /// <summary>
        /// Also uses those twelve culture keys. Keep all three settings_ defaults in step when
        /// adding or removing a culture.
        /// </summary>
        [ConfigurationKeyName("settings_privacyPolicy")]
        public LocalizedJsonString SettingsPrivacyPolicyUrlLocalized { get; set; } = new LocalizedJsonString("{ \"en-US\":\"https://account.example/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"de-DE\":\"https://account.example/de/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"es-ES\":\"https://account.example/es/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"fr-FR\":\"https://account.example/fr/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"it-IT\":\"https://account.example/it/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"ja-JP\":\"https://account.example/ja/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"nl-NL\":\"https://account.example/nl/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"pl-PL\":\"https://account.example/pl/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"pt-BR\":\"https://account.example/pt/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"sv-SE\":\"https://account.example/sv/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"zh-CN\":\"https://account.example/zh/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\", \"zh-TW\":\"https://account.example/zh/legal/privacy-policy/?utm_medium=app&utm_source=vpn-windows&utm_campaign=settings-privacy_policy&nm=app&ns=vpn-windows&nc=settings-privacy_policy\" }");

        /// <summary>
        /// A "SupportCenter" section child, read through the colon path in the same way as the
        /// "Products" keys.
        /// </summary>
        [ConfigurationKeyName("SupportCenter:LogInIssues")]
        public string SupportCenterLogInIssuesUrl { get; set; } = Consts.SupportCenterLogInIssuesUrl;

        /// <summary>
        /// Also a child of the "SupportCenter" section, so both support-center links must sit under
        /// that one section.
        /// </summary>
        [ConfigurationKeyName("SupportCenter:CantSignUp")]
        public string SupportCenterCantSignUpUrl { get; set; } = Consts.SupportCenterCantSignUpUrl;

        /// <summary>
        /// Defaults to true; the binder accepts "true" or "false" in any letter case.
        /// </summary>
        public bool FendatoWorkerDataCompression { get; set; } = true;

        /// <summary>
        /// Defaults to on, as the settings manager's trustPassEnabled key did.
        /// </summary>
        public bool TrustPassEnabled { get; set; } = true;

        /// <summary>
        /// Defaults to 3 seconds, as the settings manager's RecommendedServersTimeoutSeconds key did.
        /// </summary>
        public int RecommendedServersTimeoutSeconds { get; set; } = 3;

        /// <summary>
        /// Defaults to 0 (no retry), as the settings manager's grpcRetryCount key did.
        /// </summary>
        [ConfigurationKeyName("grpcRetryCount")]
        public int GrpcRetryCount { get; set; }

        /// <summary>
        /// Unsigned with a default of 20, so negative configured text fails conversion instead of
        /// binding.
        /// </summary>
        public uint FendatoWorkerBatchSize { get; set; } = 20;

        /// <summary>
        /// The default is read from ConstResources, and the value binds under the property name.
        /// </summary>
        public string TrustpilotUrl { get; set; } = ConstResources.TrustpilotUrl;

        /// <summary>
        /// Same pattern: a ConstResources default and binding by property name.
        /// </summary>
        public string LeapHomeWalkthroughLearnMoreUrl { get; set; } = ConstResources.LeapHomeWalkthroughLearnMoreUrl;

        /// <summary>
        /// This default JSON has fourteen keys, all full culture names such as da-DK, ko-KR and
        /// nb-NO. It has no zh-CN key, unlike the settings_ defaults.
        /// </summary>
        public LocalizedJsonString RestrictedCountryOrNetworkUrlLocalized { get; set; } =
            new LocalizedJsonString("{\"en-US\":\"https://support.example/hc/en-us/articles/38393616511889-I-can-t-log-in-from-a-restricted-country-or-network/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"da-DK\":\"https://support.example/hc/da/articles/38393616511889-Jeg-kan-ikke-logge-ind-fra-et-begr%C3%A6nset-land-eller-netv%C3%A6rk/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"de-DE\":\"https://support.example/hc/de/articles/38393616511889-Ich-kann-mich-nicht-von-einem-Land-oder-Netzwerk-mit-Einschr%C3%A4nkungen-aus-anmelden/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"es-ES\":\"https://support.example/hc/es/articles/38393616511889-No-puedo-iniciar-sesi%C3%B3n-desde-un-pa%C3%ADs-o-una-red-restringidos/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"fr-FR\":\"https://support.example/hc/fr/articles/38393616511889-Je-ne-peux-pas-me-connecter-depuis-un-pays-ou-un-r%C3%A9seau-restreint/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"it-IT\":\"https://support.example/hc/it/articles/38393616511889-Non-riesco-ad-accedere-da-un-Paese-o-una-rete-con-restrizioni/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"ja-JP\":\"https://support.example/hc/ja/articles/38393616511889-%E5%88%B6%E9%99%90%E3%81%95%E3%82%8C%E3%81%9F%E5%9B%BD%E3%81%BE%E3%81%9F%E3%81%AF%E3%83%8D%E3%83%83%E3%83%88%E3%83%AF%E3%83%BC%E3%82%AF%E3%81%8B%E3%82%89%E3%83%AD%E3%82%B0%E3%82%A4%E3%83%B3%E3%81%A7%E3%81%8D%E3%81%AA%E3%81%84/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"ko-KR\":\"https://support.example/hc/ko/articles/38393616511889-%EC%A0%9C%ED%95%9C%EB%90%9C-%EA%B5%AD%EA%B0%80-%EB%98%90%EB%8A%94-%EB%84%A4%ED%8A%B8%EC%9B%8C%ED%81%AC%EC%97%90%EC%84%9C-%EB%A1%9C%EA%B7%B8%EC%9D%B8%ED%95%A0-%EC%88%98-%EC%97%86%EC%8A%B5%EB%8B%88%EB%8B%A4/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"nl-NL\":\"https://support.example/hc/nl/articles/38393616511889-Ik-kan-niet-inloggen-vanuit-een-beperkt-land-of-netwerk/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"nb-NO\":\"https://support.example/hc/no/articles/38393616511889-Jeg-kan-ikke-logge-inn-fra-et-land-eller-nettverk-med-restriksjoner/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"pl-PL\":\"https://support.example/hc/pl/articles/38393616511889-Nie-mog%C4%99-si%C4%99-zalogowa%C4%87-z-kraju-lub-sieci-z-ograniczeniami/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"pt-BR\":\"https://support.example/hc/pt-br/articles/38393616511889-N%C3%A3o-consigo-fazer-login-de-um-pa%C3%ADs-ou-rede-com-restri%C3%A7%C3%B5es/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"sv-SE\":\"https://support.example/hc/sv/articles/38393616511889-Jag-kan-inte-logga-in-fr%C3%A5n-ett-land-eller-n%C3%A4tverk-med-begr%C3%A4nsningar/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"zh-TW\":\"https://support.example/hc/zh-tw/articles/38393616511889-%E6%88%91%E7%84%A1%E6%B3%95%E5%BE%9E%E5%8F%97%E9%99%90%E5%88%B6%E7%9A%84%E5%9C%8B%E5%AE%B6-%E5%9C%B0%E5%8D%80%E6%88%96%E7%B6%B2%E8%B7%AF%E7%99%BB%E5%85%A5/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\"}");

        /// <summary>
        /// This default JSON also has fourteen keys but mixes neutral names ("da", "de", "no") with
        /// specific ones ("en-US", "pt-BR", "zh-TW"). Its keys therefore do not line up with those
        /// of RestrictedCountryOrNetworkUrlLocalized.
        /// </summary>
        public LocalizedJsonString LoginOrRegisterIssuesUrlLocalized { get; set; } =
            new LocalizedJsonString("{\"da\":\"https://support.example/hc/da/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"de\":\"https://support.example/hc/de/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"en-US\":\"https://support.example/hc/en-us/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"es\":\"https://support.example/hc/es/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"fr\":\"https://support.example/hc/fr/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"it\":\"https://support.example/hc/it/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"nl\":\"https://support.example/hc/nl/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"no\":\"https://support.example/hc/no/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"pl\":\"https://support.example/hc/pl/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"pt-BR\":\"https://support.example/hc/pt-br/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"sv\":\"https://support.example/hc/sv/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"ko\":\"https://support.example/hc/ko/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"ja\":\"https://support.example/hc/ja/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\",\"zh-TW\":\"https://support.example/hc/zh-tw/sections/24553045432081/?utm_medium=app&utm_source=vpn-windows&utm_campaign=troubleshoot-support_center\"}");

        /// <summary>
        /// Links and values the settings manager used to read by key (067's older manager): the same
        /// keys, and its default where a part holds it. Without a ConfigurationKeyName and without an
        /// initializer (no part holds a default), a value binds under its own name and stays null
        /// until configured.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_DarkWebMonitorFeatureUrl")]
        public string LorbeRelDarkWebMonitorFeatureUrl { get; set; }

        /// <summary>
        /// Has a key attribute but no initializer, so it is null until "lorbeRel_MeshnetFeatureUrl"
        /// is configured.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_MeshnetFeatureUrl")]
        public string LorbeRelMeshnetFeatureUrl { get; set; }

        /// <summary>
        /// Also null when "upsell_lockerUrl" is absent.
        /// </summary>
        [ConfigurationKeyName("upsell_lockerUrl")]
        public string UpsellLockerUrl { get; set; }

        /// <summary>
        /// Unlike the nearby null-default links, this one and the next two fall back to
        /// ConstResources values.
        /// </summary>
        [ConfigurationKeyName("upsell_ralreraUrl")]
        public string UpsellRalreRaUrl { get; set; } = ConstResources.RalreRaDefaultUrl;

        [ConfigurationKeyName("upsell_newRalreraUrl")]
        public string UpsellNewRalreRaUrl { get; set; } = ConstResources.NewRalreRaDefaultUrl;

        /// <summary>
        /// The fallback comes from ConstResources.RalreRaDefaultLogintUrl, spelled as it stands
        /// there.
        /// </summary>
        [ConfigurationKeyName("login_ralreraUrl")]
        public string LoginRalreRaUrl { get; set; } = ConstResources.RalreRaDefaultLogintUrl;

        /// <summary>
        /// Null until "lorbeRel_P2PTraffic" is set.
        /// </summary>
        [ConfigurationKeyName("lorbeRel_P2PTraffic")]
        public string LorbeRelP2PTraffic { get; set; }

        /// <summary>
        /// The key differs from the property name only in the case of "URL", and matching ignores
        /// case. The attribute therefore pins the key if the property is ever renamed, and the
        /// value stays null until configured.
        /// </summary>
        [ConfigurationKeyName("ThreatProtectionAboutURLLocalized")]
        public string ThreatProtectionAboutUrlLocalized { get; set; }

        /// <summary>
        /// The key differs only in letter case, like the one above, but this value falls back to a
        /// ConstResources default.
        /// </summary>
        [ConfigurationKeyName("ThreatProtectionTermsOfServiceURLLocalized")]
        public string ThreatProtectionTermsOfServiceUrlLocalized { get; set; } = ConstResources.ThreatProtectionTermsOfServiceURL;

        /// <summary>
        /// Literal integer default of 45. The unit is not defined in this type.
        /// </summary>
        [ConfigurationKeyName("upsell_mobilePromoShowDelay")]
        public int UpsellMobilePromoShowDelay { get; set; } = 45;

        /// <summary>
        /// From here to the end, each string has no attribute and no initializer. Each binds under
        /// its own property name and is null whenever its key is missing.
        /// </summary>
        public string EvriLixLearnMoreUrl { get; set; }
        public string EvriLixOpenCloudUtm { get; set; }
        public string EvriLixAddFilesUtm { get; set; }
        public string EvriLixNoPasswordsUtm { get; set; }
        public string EvriLixDataStoredUtm { get; set; }
        /// <summary>
        /// Still in the same null-default group, bound by property name.
        /// </summary>
        public string EvriLixCloudUrl { get; set; }
        public string CalsaTraUrl { get; set; }
        public string SailyUrl { get; set; }
        public string SailyDownloadUrl { get; set; }
        public string RalreRaDownloadUrl { get; set; }
        /// <summary>
        /// The four ThreatProtectionWeb links that end the type follow the same rule: their keys
        /// are their property names, and they stay null until configured.
        /// </summary>
        public string ThreatProtectionWebAboutMalwareUrl { get; set; }
        public string ThreatProtectionWebAboutTrackersUrl { get; set; }
        public string ThreatProtectionWebAboutAdsUrl { get; set; }
        public string ThreatProtectionWebAboutTrimmerUrl { get; set; }
    }
}
