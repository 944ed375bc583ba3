/*
 * Reads named values from a remote configuration client and turns each into a typed setting with a
 * built-in fallback. Scalar settings go through GetValue, which converts the raw string with the
 * TypeDescriptor converter for the target type. URL settings go through ResolveLocalizedURLByKey,
 * which reads a JSON map from culture to URL and picks the entry for the saved localization
 * culture. List settings parse JSON arrays, and each has its own rule for blank or unparsable
 * input. The app settings manager is read only to get the current culture.
 */
namespace LorbeRel.Application.Core.Services.Settings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    using Newtonsoft.Json;

    using LorbeRel.Core.Common;
    using LorbeRel.Core.Errors;
    using LorbeRel.Core.Extensions;
    using LorbeRel.Core.Interfaces.RemoteConfig;
    using LorbeRel.Core.Interfaces.Settings;
    using LorbeRel.Core.Localization;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Core.Models.Vpn;
    using LorbeRel.Logging;
    using LorbeRel.Resources.Properties;
    using LorbeRel.Shared;

    public class RemoteConfigSettingsManager : IRemoteConfigSettingsManager
    {
        /// <summary>
        /// Computed once in the constructor. GetCrashReportingIgnoredExceptions returns this same
        /// instance whenever the remote value is blank or fails to parse.
        /// </summary>
        private readonly IEnumerable<KnownExceptions> _crashReportingIgnoredExceptionsDefault;
        private readonly IRemoteConfigClient _remoteConfigClient;
        private readonly IAppSettingsManager _appSettings;

        /// <summary>
        /// ErrorsToDisconnect returns this list only when reading or parsing the remote value
        /// throws. A blank remote value gives an empty list instead.
        /// </summary>
        private readonly List<VpnErrorType> _errorsToDisconnect = new List<VpnErrorType>
                                                                      {
                                                                          VpnErrorType.ClientTransportError,
                                                                          VpnErrorType.OtherError,
                                                                          VpnErrorType.UnexpectedError
                                                                      };

        private readonly Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();

        public RemoteConfigSettingsManager(IRemoteConfigClient remoteConfigClient, IAppSettingsManager appSettings)
        {
            _remoteConfigClient = remoteConfigClient;
            _appSettings = appSettings;
            _crashReportingIgnoredExceptionsDefault = KnownExceptionsExtensions.DefaultCrashReportingIgnoredExceptions();
        }

        public async Task<ConnectionProtocol> RecommendedObfuscatedConnectionProtocol()
        {
            // The enum converter parses the remote string, so a member name such as Udp converts.
            // A value that cannot be parsed falls back to Tcp.
            return await GetValue("recommendedObfuscatedProtocol", ConnectionProtocol.Tcp);
        }

        public async Task<bool> ValsaLiaEnabled()
        {
            return await GetValue("valsaLiaEnabled", true);
        }

        public async Task<bool> TrustPassEnabled()
        {
            return await GetValue("trustPassEnabled", true);
        }

        public async Task<int> RetryCount()
        {
            // A remote "8" gives 8. A remote "eight" makes the converter throw, and GetValue
            // returns 5.
            return await GetValue("wfwl_RetryCount", 5);
        }

        public async Task<string> GetCheckoutUcpUrl()
        {
            return await GetValue("checkout_ucp", Common.Consts.DefaultCheckoutUcpUrl);
        }

        /// <summary>
        /// Returns the my subscription url based on language.
        /// </summary>
        /// <returns>Url.</returns>
        public async Task<string> GetMySubscriptionUrl()
        {
            return await ResolveLocalizedURLByKey("my_subscription", Common.Consts.MySubsciptionUrl);
        }

        public async Task<string> GetNordaccountUcpUrl()
        {
            return await GetValue("nordaccount_ucp", Common.Consts.DefaultNordaccountUcpUrl);
        }

        public async Task<int> GetMobilePromoShowDelay()
        {
            return await GetValue("upsell_mobilePromoShowDelay", 45);
        }

        public async Task<int> GetNotificationPreviewLifespanSeconds()
        {
            return await GetValue("NotificationPreviewLifespanSeconds", Common.Consts.DefaultNotificationPreviewLifespanSeconds);
        }

        public async Task<bool> NcLogoutEnabled()
        {
            return await GetValue("ncLogoutEnabled", true);
        }

        public async Task<TimeSpan> GetBugsnagCrashReportingTimeout()
        {
            // TimeSpan values convert from strings such as "00:00:30". A blank or malformed value
            // returns the constant default.
            return await GetValue("bugsnagCrashReportingTimeout", Common.Consts.BugsnagCrashReportingDefaultTimeout);
        }

        public async Task<int> GetBugsnagCrashReportingThresholdCount()
        {
            return await GetValue("bugsnagCrashReportingThresholdCount", 1);
        }

        public async Task<bool> GetIsMqttErrorReportingEnabled()
        {
            return await GetValue("mqttErrorReportingEnabled", true);
        }

        public async Task<int> GetMqttErrorReportingThresholdCount()
        {
            return await GetValue("mqttErrorReportingThresholdCount", 20);
        }

        public async Task<TimeSpan> GetCurrentProcessMonitoringInterval()
        {
            return await GetValue("currentProcessMonitoringInterval", Common.Consts.CurrentProcessMonitorInterval);
        }

        public async Task<int> GetGrpcRetryCount()
        {
            // Zero is returned when the key is missing, blank or not an integer.
            return await GetValue("grpcRetryCount", 0);
        }

        /// <summary>
        /// Gets the suppressed network errors. These errors should be reported as NetworkError, not as FendaToError type.<br/>
        /// <h3>NOTE:</h3> <p>Due to weakness of FendaTo architecture, the model of application must obey this logic:<br/>
        /// When ERR_MOOSE_Network is returned by FendaTo, it means that there is known Network connection issue and in GUI it should be
        /// displayed as it does now (or some alternative message).<br/>Other ERR_MOOSE_* categories - unknown error in the app.
        /// HumanizedError message should be displayed to user with some generic error that it did not expect this error to happen,
        /// also it should be logged to Analytics/Bugsnag to trace cause of this error type to occur. Also this list should be regularly updated
        /// when newly found level of exceptions is leading to ERR_MOOSE_Network inside FendaTo.</p>.
        /// </summary>
        /// <returns>List of suppressed low level network errors that should be re-categorized into Network error or not.</returns>
        public async Task<IEnumerable<KnownExceptions>> GetFendaToIgnoredExceptions()
        {
            // A missing or blank key gives SocketException alone. A non-blank string is parsed as
            // JSON, and if it cannot be converted to this array type the same default is
            // returned.
            var defaultValue = new[] { KnownExceptions.SocketException };
            try
            {
                var valueString = await _remoteConfigClient.GetValue("ErrorsToIgnoreFendaTo", string.Empty);
                return string.IsNullOrWhiteSpace(valueString)
                           ? defaultValue
                           : JsonConvert.DeserializeObject<KnownExceptions[]>(valueString) ?? defaultValue;
            }
            catch
            {
                // Also reached when the remote client call itself throws, not only when the JSON
                // conversion fails.
                return defaultValue;
            }
        }

        public async Task<string> GetApplyticsAddress()
        {
            var defaultUrl = Consts.ApplyticsUrl;
            // Unlike GetValue, the client is handed the default directly, so whatever it returns
            // for a missing key passes through unchanged. Only an exception makes this method
            // substitute the default.
            try
            {
                return await _remoteConfigClient.GetValue("analytics_endpoint", defaultUrl);
            }
            catch
            {
                return defaultUrl;
            }
        }

        public async Task<Dictionary<string, string>> GetDefaultCheckoutUrlParams()
        {
            // Falls back in three steps. First the remote string is parsed; the client is given
            // the constant to use for a missing key. If the result is null, from bad JSON or a
            // literal null, the constant itself is parsed. If that is also null, the caller gets
            // an empty dictionary. Exceptions from the client call are not caught in this method.
            var checkoutParamDictionary = ParseCheckoutUrlParams(await _remoteConfigClient.GetValue("checkoutUrlParams", Common.Consts.DefaultCheckoutUrlParams));
            if (checkoutParamDictionary == null)
            {
                checkoutParamDictionary = ParseCheckoutUrlParams(Common.Consts.DefaultCheckoutUrlParams);
            }

            return checkoutParamDictionary ?? new Dictionary<string, string>();
        }

        public async Task<List<string>> WhitelistedDomains()
        {
            try
            {
                var domains = await _remoteConfigClient.GetValue("whitelistedNotificationDomains", ConstResources.WhitelistedDomains);
                // A null or empty string gives an empty list, not the resource default. Bad JSON
                // or a client failure reaches the catch and also gives an empty list.
                return string.IsNullOrEmpty(domains) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(domains);
            }
            catch
            {
                return new List<string>();
            }
        }

        public async Task<ulong> GetUpdaterPollIntervalInMinutes()
        {
            // The ul suffix makes T ulong, so the UInt64 converter parses the remote string. A
            // negative number fails conversion and gives 60.
            return await GetValue("UpdaterPollIntervalInMinutes", 60ul);
        }

        public async Task<List<VpnErrorType>> ErrorsToDisconnect()
        {
            try
            {
                var errors = await _remoteConfigClient.GetValue("wfwl_ErrorsToDisconnect", Common.Consts.ErrorsToDisconnect);
                // A blank remote value means no errors at all, while a parse failure returns the
                // three built-in error types. An empty string and malformed JSON therefore lead to
                // opposite results.
                return string.IsNullOrEmpty(errors) ? new List<VpnErrorType>() : JsonConvert.DeserializeObject<List<VpnErrorType>>(errors);
            }
            catch (Exception)
            {
                return _errorsToDisconnect;
            }
        }

        public async Task<int> RecommendedServersTimeout()
        {
            // A restricted build never consults the remote store and returns a fixed constant.
            if (AppBuild.IsRestrictedBuild)
            {
                return Consts.RestrictedVersionRecomendedServersTimeout;
            }

            return await GetValue("RecommendedServersTimeoutSeconds", 3);
        }

        /// <summary>
        /// Gets the configured analytics <see cref="KnownExceptions"/> list.
        /// </summary>
        /// <returns>Returns the analytics <see cref="KnownExceptions"/> list.</returns>
        /// <seealso cref="IAnalytics.SendErrorEvent(System.Exception,string,string)"/>
        public async Task<IEnumerable<KnownExceptions>> GetAnalyticsIgnoredExceptions()
        {
            // Stays empty if the remote value is blank or fails to parse. The parse error is
            // logged and no default list is put in its place.
            var exceptionList = new HashSet<KnownExceptions>();

            _log.Info("Gettings errors to ignore by GA...");

            // When the key is absent, the client returns this one-element JSON array as the value.
            var exceptionListValue = await _remoteConfigClient.GetValue("ErrorsToIgnoreAnalytics", "[\"RenewalTokenExpired\"]");

            if (!string.IsNullOrWhiteSpace(exceptionListValue))
            {
                try
                {
                    // Parsing into a HashSet drops duplicates, so
                    // ["RenewalTokenExpired","RenewalTokenExpired"] yields one entry. A name that
                    // is not a member of KnownExceptions makes the parse throw, and the empty set
                    // is kept.
                    exceptionList = JsonConvert.DeserializeObject<HashSet<KnownExceptions>>(exceptionListValue);
                }
                catch (Exception x)
                {
                    _log.Error("Failed to parse exceptions ignored by analytics.", x);
                }
            }

            _log.Info("Gettings errors to ignore by GA... DONE! " + string.Join(", ", exceptionList));

            return exceptionList;
        }

        /// <summary>
        /// Gets remote configuration defined <see cref="KnownExceptions"/>, configured for uploading to crash server(Bugsnag).
        /// </summary>
        /// <returns>Current listed <see cref="KnownExceptions"/> collection.</returns>
        /// <seealso cref="ICrashReporting.Notify"/>
        public async Task<IEnumerable<KnownExceptions>> GetCrashReportingIgnoredExceptions()
        {
            // Starts from the defaults built in the constructor. A valid remote list replaces them
            // entirely rather than adding to them.
            var exceptionList = _crashReportingIgnoredExceptionsDefault;

            _log.Info("Gettings errors to ignore by crash reporting...");

            // Because the client default is an empty string, a missing key keeps the built-in
            // defaults.
            var exceptionListValue = await _remoteConfigClient.GetValue("ErrorsToIgnoreBugsnag", string.Empty);

            if (!string.IsNullOrWhiteSpace(exceptionListValue))
            {
                try
                {
                    exceptionList = JsonConvert.DeserializeObject<HashSet<KnownExceptions>>(exceptionListValue);
                }
                catch (Exception x)
                {
                    _log.Error("Failed to parse exceptions ignored by crash reporting.", x);
                }
            }

            _log.Info("Gettings errors to ignore by crash reporting... DONE! " + string.Join(", ", exceptionList));

            return exceptionList;
        }

        /// <summary>
        /// Gets the configured analytics categories (only View events) <see cref="IEnumerable{T}"/>.
        /// </summary>
        /// <returns>Returns the analytics categories <see cref="IEnumerable{T}"/>.</returns>
        /// <seealso cref="IAnalytics.SendViewEvent(string,string)"/>
        public async Task<IEnumerable<string>> GetAnalyticsIgnoredCategories()
        {
            // Stays empty if the remote value is blank or fails to parse. For a missing key the
            // client is given the constant default, so that constant is what normally gets parsed.
            var categoryList = new List<string>();

            _log.Info("Getting categories to ignore for GA");

            var categoryListValue = await _remoteConfigClient.GetValue("CategoriesToIgnoreAnalytics", Common.Consts.CategoriesToIgnoreAnalytics);

            if (!string.IsNullOrWhiteSpace(categoryListValue))
            {
                try
                {
                    categoryList = JsonConvert.DeserializeObject<List<string>>(categoryListValue);
                }
                catch (Exception x)
                {
                    _log.Error("Failed to parse categories ignored by analytics.", x);
                }
            }

            _log.Info("Getting categories to ignore by GA... DONE! " + string.Join(", ", categoryList));
            return categoryList;
        }

        public async Task<string> GetAndroidAppUrl()
        {
            return await GetValue("upsell_androidAppUrl", Common.Consts.AndroidAppDefaultUrl);
        }

        public async Task<string> GetIosAppUrl()
        {
            return await GetValue("upsell_iosAppUrl", Common.Consts.IosAppDefaultUrl);
        }

        /// <summary>
        /// Returns the refer a friend FAQ url based on language.
        /// </summary>
        /// <returns>Url to ref a friend.</returns>
        public async Task<string> GetReferAFriendFaqUrl()
        {
            return await ResolveLocalizedURLByKey("referAFriend_faqLink", Common.Consts.ReferAFriendFaqLink);
        }

        public async Task<string> GetReferAFriendTermsOfServiceUrl()
        {
            return await ResolveLocalizedURLByKey("referAFriend_termsOfServiceLink", Common.Consts.ReferAFriendTermsOfServiceLink);
        }

        public async Task<string> GetChromeExtensionUrl()
        {
            return await GetValue("upsell_chromeExtensionUrl", Common.Consts.ChromeExtensionDefaultUrl);
        }

        public async Task<string> GetFirefoxAppUrl()
        {
            return await ResolveLocalizedURLByKey("upsell_firefoxExtensionUrl", Common.Consts.FirefoxExtensionDefaultUrl);
        }

        public async Task<string> GetBrowserAppUrl()
        {
            return await ResolveLocalizedURLByKey("upsell_BrowserExtensionUrl", Common.Consts.BrowserExtensionDefaultUrl);
        }

        /// <summary>
        /// Returns the locker product url based on language.
        /// </summary>
        /// <returns>Url.</returns>
        public async Task<string> GetEvriLixUrl()
        {
            return await ResolveLocalizedURLByKey("upsell_lockerUrl", Common.Consts.EvriLixDefaultUrl);
        }

        public async Task<string> GetMelranexLayerUrl()
        {
            return await ResolveLocalizedURLByKey("upsell_NordlayerUrl", Common.Consts.MelranexTeamDefaultUrl);
        }

        /// <summary>
        /// Returns the password manager product url based on language.
        /// </summary>
        /// <returns>Url.</returns>
        public async Task<string> GetRalreRaUrl()
        {
            return await ResolveLocalizedURLByKey("upsell_ralreraUrl", Common.Consts.RalreRaDefaultUrl);
        }

        public async Task<string> GetNewRalreRaUrl()
        {
            return await GetValue("upsell_newRalreraUrl", Common.Consts.NewRalreRaDefaultUrl);
        }

        public async Task<string> GetRalreRaLoginUrl()
        {
            return await GetValue("login_ralreraUrl", Common.Consts.RalreRaDefaultLoginUrl);
        }

        /// <summary>
        /// Returns the dark web monitor feature url based on language.
        /// </summary>
        /// <returns>Url.</returns>
        public async Task<string> GetDarkWebMonitorUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_DarkWebMonitorFeatureUrl", Common.Consts.MoreAboutDarkWebMonitor);
        }

        public async Task<string> GetMeshnetUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_MeshnetFeatureUrl", Common.Consts.MoreAboutMeshnetUrl);
        }

        /// <summary>
        /// Returns the order page url based on language.
        /// </summary>
        /// <returns>Url.</returns>
        public async Task<string> GetOrderPageUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_orderPage", Common.Consts.OrderPageDefaultURL);
        }

        public async Task<string> GetSupportUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_support", Common.Consts.SupportDefaultURL);
        }

        public async Task<string> GetSplitTunnelingMoreInfoUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_SplitTunnelingMoreInfo", Common.Consts.SupportSplitTunnelingURL);
        }

        public async Task<string> GetSupportTAPUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_supportTAP", Common.Consts.SupportTAPDefaultURL);
        }

        public async Task<string> GetAccountSettingsPageUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_accountSettings", Common.Consts.AccountSettingsPageDefaultURL);
        }

        public async Task<string> GetLoginPageWithMapUtmUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_loginPageMapUtm", Common.Consts.LoginPageWithMapUtmDefaultURL);
        }

        public async Task<string> GetLoginPageWithProfileUtmUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_loginPageProfileUtm", Common.Consts.LoginPageWithProfileUtmDefaultURL);
        }

        public async Task<string> GetP2PTrafficUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_P2PTraffic", Common.Consts.P2PTrafficDefaultURL);
        }

        public async Task<string> GetTermsOfServiceUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_termsOfService", Common.Consts.TermsOfServiceDefaultURL);
        }

        public async Task<string> GetPrivacyPolicyUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_privacyPolicy", Common.Consts.PrivacyPolicyDefaultURL);
        }

        public async Task<string> GetLostPasswordUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_lostPassword", Common.Consts.LostPasswordDefaultURL);
        }

        public async Task<string> GetSignedOutUrl()
        {
            return await ResolveLocalizedURLByKey("lorbeRel_signedOut", Common.Consts.SignedOutDefaultURL);
        }

        public async Task<string> GetSocialMediaRedirectUrl()
        {
            return await ResolveLocalizedURLByKey("SocialMediaRedirectUrl", Common.Consts.SocialMediaRedirectUrl);
        }

        public async Task<string> MFAUrl()
        {
            return await ResolveLocalizedURLByKey("MFAUrlWithReplaceValue", Consts.DefaultMfaUrl);
        }

        /// <summary>
        /// Returns a URL to get information about Threat Protection based on language.
        /// </summary>
        /// <returns>URL to get info about Threat Protection.</returns>
        public async Task<string> GetThreatProtectionAboutUrl()
        {
            return await ResolveLocalizedURLByKey("ThreatProtectionAboutURLLocalized", Consts.ThreatProtectionAboutURL);
        }

        public async Task<string> GetThreatProtectionTermsOfServiceUrl()
        {
            return await ResolveLocalizedURLByKey("ThreatProtectionTermsOfServiceURLLocalized", Consts.ThreatProtectionTermsOfServiceURL);
        }

        public async Task<string> GetThreatProtectionPrivacyPolicyUrl()
        {
            return await ResolveLocalizedURLByKey("ThreatProtectionPrivacyPolicyURLLocalized", Consts.ThreatProtectionPrivacyPolicyURL);
        }

        public async Task<int> IspInformationDelayLengthSeconds()
        {
            return await GetValue("IspInformationDelayLengthSeconds", 5);
        }

        /// <summary>
        /// Asks the client for the key with an empty-string default, so a missing or blank key
        /// returns defaultValue. Otherwise the TypeDescriptor converter for T parses the string.
        /// Any exception, whether from the client, the converter or the cast, is swallowed and also
        /// yields defaultValue. Example with T as bool: a remote "false" gives false, while "no"
        /// fails conversion and gives the default.
        /// </summary>
        private async Task<T> GetValue<T>(string key, T defaultValue = default(T))
        {
            try
            {
                var valueString = await _remoteConfigClient.GetValue(key, string.Empty);

                return valueString.IsNullOrWhiteSpace()
                           ? defaultValue
                           : (T)TypeDescriptor.GetConverter(typeof(T))
                                              .ConvertFromString(valueString);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Tries the remote JSON first, then the default JSON, and finally returns the default
        /// string as it is. The client is handed defaultLocalizedUrl, so a missing key still goes
        /// through deserialization. If the default is a plain URL rather than a JSON map, the
        /// second attempt throws and that URL is returned unchanged.
        /// </summary>
        private async Task<string> ResolveLocalizedURLByKey(string key, string defaultLocalizedUrl)
        {
            try
            {
                var urlsData = await _remoteConfigClient.GetValue(key, defaultLocalizedUrl);
                return DeserializeLocalizedUrls(urlsData);
            }
            catch (Exception x)
            {
                _log.Error("Error deserializing localized urls from remote config", x);
                try
                {
                    return DeserializeLocalizedUrls(defaultLocalizedUrl);
                }
                catch (Exception xx)
                {
                    _log.Error("Error deserializing localized urls from default values", xx);
                    return defaultLocalizedUrl;
                }
            }
        }

        /// <summary>
        /// Expects a JSON object mapping culture names to URLs. With {"de-DE":"b", …} and culture
        /// "de-DE", the result is "b". For a culture not in the map, the entry keyed by the
        /// description of LocalizationLanguage.enUS is used. If that entry is also missing, the
        /// indexer throws KeyNotFoundException, and ResolveLocalizedURLByKey catches it.
        /// </summary>
        private string DeserializeLocalizedUrls(string urlsDataString)
        {
            var currentCultureShortName = _appSettings.Get().LocalizationCulture;

            var urlsData = JsonConvert.DeserializeObject<Dictionary<string, string>>(urlsDataString);
            if (urlsData.ContainsKey(currentCultureShortName))
            {
                return urlsData[currentCultureShortName];
            }

            var defaultCultureNameShort = LocalizationLanguage.enUS.GetDescription();
            return urlsData[defaultCultureNameShort];
        }

        /// <summary>
        /// Returns null instead of throwing, so that GetDefaultCheckoutUrlParams can tell a failed
        /// parse apart and move to its next fallback. The string that failed is written to the log.
        /// </summary>
        private Dictionary<string, string> ParseCheckoutUrlParams(string dictionaryValues)
        {
            try
            {
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(dictionaryValues);
            }
            catch (Exception e)
            {
                _log.Error("Failed to parse dictionary " + dictionaryValues, e);
                return null;
            }
        }
    }
}
