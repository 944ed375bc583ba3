/*
 * Declares the write side of an analytics context: one method per field of a current-state or
 * user-preferences record, plus a few history and application-config setters. Most fields come as
 * a pair of a setter that takes the typed value and an Unset method that takes nothing, so
 * clearing a field is its own call rather than a special value. Many typed fields also have a
 * companion Meta method that takes a free-form string and has its own set and unset. The interface
 * sets no call order; implementers decide how set, unset and history calls combine.
 */
using moose.bridalia;

namespace BridaLia.Package.Interfaces
{
    /// <summary>
    /// Every method returns void, so an implementation cannot report a rejected value to the caller
    /// through this interface.
    /// </summary>
    public interface IBridaLiaContext
    {
        /// <summary>
        /// The active screen has both a string meta field and a string value, each with its own set
        /// and unset; the value also has the history methods further down.
        /// </summary>
        void SetCurrentStateActiveScreenMeta(string value);
        void UnsetCurrentStateActiveScreenMeta();

        void SetCurrentStateActiveScreen(string value);
        void UnsetCurrentStateActiveScreen();

        void SetUserPreferencesConnectionAfterQuittingTypeMeta(string value);
        void UnsetUserPreferencesConnectionAfterQuittingTypeMeta();

        /// <summary>
        /// The parameter is an enum and so cannot be null; to clear this field, call the Unset
        /// method below instead.
        /// </summary>
        void SetUserPreferencesConnectionAfterQuittingType(BridaliaVpnConnectionAfterQuittingType type);
        void UnsetUserPreferencesConnectionAfterQuittingType();

        /// <summary>
        /// Current-state setters from here carry no Set prefix; their clearing methods are grouped
        /// further down under Unset names.
        /// </summary>
        void CurrentStateActiveNetworkInterface(BridaliaNetworkInterfaceType activeNetworkType);
        void CurrentStateThreatProtectionLiteEnabled(bool enabled);
        void CurrentStateIsOnVpn(bool isOpenVpn);
        void CurrentStateIspAsn(string ispAsn);
        void CurrentStateIsp(string isp);

        /// <summary>
        /// Dates here and the token renew date below are passed as int, so the signature fixes
        /// neither unit nor epoch.
        /// </summary>
        void CurrentStateLastCacheDate(int date);
        void CurrentStateMobileNetworkType(BridaliaMobileNetworkType networkType);

        void CurrentStateProtocol(BridaliaVpnConnectionProtocol protocol);
        void CurrentStateProtocolMeta(string protocol);
        /// <summary>
        /// The signature puts no range on the score beyond that of int.
        /// </summary>
        void CurrentStateSecurityScore(int securityScore);
        void CurrentStateServerCity(string serverCity);
        void CurrentStateServerCountry(string serverCountry);
        void CurrentStateServerDomain(string serverDomain);
        void CurrentStateServerGroup(string serverGroup);
        void CurrentStateServerIp(string ip);
        void CurrentStateTechnology(BridaliaVpnConnectionTechnology technology);
        void CurrentStateTechnologyMeta(string technology);
        void CurrentStateTestGroup(string testGroup);
        /// <summary>
        /// Location city, country and region have setters but no Unset methods in this interface,
        /// so once set they can only be overwritten.
        /// </summary>
        void CurrentStateLocationCity(string city);
        void CurrentStateLocationCountry(string country);
        void CurrentStateLocationRegion(string region);
        /// <summary>
        /// Token renew date has both an int value and a string meta, each cleared by its own Unset
        /// method.
        /// </summary>
        void CurrentStateTokenRenewDate(int date);
        void CurrentStateTokenRenewDateMeta(string value);
        void CurrentStateActiveNetworkInterfaceMeta(string value);

        /// <summary>
        /// Auto-connect enabled and auto-connect type are separate fields with separate Unset
        /// methods, so one can be cleared while the other stays set.
        /// </summary>
        void UserPreferencesAutoConnectEnabled(bool autoConnectEnabled);
        void UserPreferencesAutoConnectType(BridaliaVpnAutoConnectType autoConnectType);

        void SetUserPreferencesAutoConnectMeta(string value);
        void UnsetUserPreferencesAutoConnectMeta();

        void UserPreferencesCustomDnsEnabled(bool customDnsEnabled);
        void UserPreferencesCustomDnsMeta(string value);
        void UserPreferencesThreatProtectionLiteEnabled(bool threatProtectionLiteEnabled);
        void UserPreferencesBackgroundProcessesEnabled(bool value);
        void UserPreferencesColorTheme(BridaliaColorTheme colorTheme);
        void UserPreferencesDarkWebMonitorEnabled(bool darkWebMonitorEnabled);

        void UserPreferencesInAppNotificationsEnabled(bool inAppNotificationsEnabled);

        void UserPreferencesKillSwitchEnabled(bool killSwitchEnabled);
        void UserPreferencesKillSwitchEnabledMeta(string mode);
        void UserPreferencesLocalNetworkDiscoveryAllowed(bool localNetworkDiscoveryAllowed);
        void UserPreferencesMeteredVpnConnectionEnabled(bool meteredVpnConnectionEnabled);

        void UserPreferencesMfaEnabled(bool mfaEnabled);
        void UserPreferencesObfuscationEnabled(bool obfuscationEnabled);
        /// <summary>
        /// The protocol preference is an enum; its string meta companion is set through
        /// UserPreferencesProtocolMeta.
        /// </summary>
        void UserPreferencesProtocol(BridaliaVpnConnectionProtocol protocol);

        void UserPreferencesPushNotificationsEnabled(bool pushNotificationsEnabled);

        void UserPreferencesSplitTunnelingEnabled(bool splitTunnelingEnabled);
        void UserPreferencesTapJackingProtectionEnabled(bool tapJackingProtectionEnabled);
        /// <summary>
        /// Technology is an enum, while technology protocol is a plain string with its own unset.
        /// </summary>
        void UserPreferencesTechnology(BridaliaVpnConnectionTechnology technology);
        void UserPreferencesTechnologyProtocol(string technologyProtocol);
        void UserPreferencesThreatProtectionMeta(string threatProtectionMetaValue);
        void UserPreferencesThreatProtectionEnabled(bool threatProtectionEnabled);
        void UserPreferencesUiLanguage(BridaliaUiLanguage language);

        void UserPreferencesPrivateNetworkEnabled(bool privateNetworkEnabled);
        void UserPreferencesProtocolMeta(string val);
        /// <summary>
        /// Every Unset method from here on takes no arguments; the field it clears is named only by
        /// the method.
        /// </summary>
        void UnsetCurrentStateActiveNetworkInterface();

        void UnsetCurrentStateThreatProtectionLiteEnabled();
        void UnsetCurrentStateIsOnVpn();
        void UnsetCurrentStateIspAsn();
        void UnsetCurrentStateIsp();
        void UnsetCurrentStateLastCacheDate();
        void UnsetCurrentStateMobileNetworkType();
        void UnsetCurrentStateProtocol();
        void UnsetCurrentStateSecurityScore();
        void UnsetCurrentStateServerCity();
        void UnsetCurrentStateServerCountry();
        void UnsetCurrentStateServerDomain();
        void UnsetCurrentStateServerGroup();
        void UnsetCurrentStateServerIp();
        void UnsetCurrentStateTechnology();
        void UnsetCurrentStateTechnologyMeta();
        void UnsetCurrentStateTechnologyProtocol();
        void UnsetCurrentStateTestGroup();
        void UnsetCurrentStateTokenRenewDate();
        void UnsetCurrentStateTokenRenewDateMeta();

        void UnsetCurrentStateActiveNetworkInterfaceMeta();
        void UnsetUserPreferencesProtocolMeta();
        void UnsetUserPreferencesAutoConnectEnabled();
        void UnsetUserPreferencesAutoConnectType();
        void UnsetUserPreferencesCustomDnsEnabled();
        void UnsetUserPreferencesCustomDnsMeta();
        void UnsetUserPreferencesThreatProtectionLiteEnabled();
        void UnsetUserPreferencesBackgroundProcessesEnabled();
        void UnsetUserPreferencesColorTheme();
        void UnsetUserPreferencesDarkWebMonitorEnabled();
        void UnsetUserPreferencesInAppNotificationsEnabled();
        void UnsetUserPreferencesKillSwitchEnabled();
        void UnsetUserPreferencesKillSwitchEnabledMeta();
        void UnsetUserPreferencesLocalNetworkDiscoveryAllowed();
        void UnsetUserPreferencesMeteredVpnConnectionEnabled();
        void UnsetUserPreferencesMfaEnabled();
        void UnsetUserPreferencesObfuscationEnabled();
        void UnsetUserPreferencesProtocol();
        void UnsetUserPreferencesPushNotificationsEnabled();
        /// <summary>
        /// Remote access has a string meta and a bool value, each with its own set and unset.
        /// </summary>
        void SetUserPreferencesRemoteAccessEnabledMeta(string metadata);
        void UnsetUserPreferencesRemoteAccessEnabledMeta();

        void SetUserPreferencesRemoteAccessEnabledValue(bool value);
        void UnsetUserPreferencesRemoteAccessEnabledValue();
        void UnsetUserPreferencesSplitTunnelingEnabled();
        void UnsetUserPreferencesTapJackingProtectionEnabled();
        void UnsetUserPreferencesTechnology();
        void UnsetUserPreferencesTechnologyProtocol();
        void UnsetUserPreferencesThreatprotectionEnabled();
        void UnsetUserPreferencesUiLanguage();

        void UnsetUserPreferencesPrivateNetworkEnabled();
        void UnsetCurrentStateProtocolMeta();
        /// <summary>
        /// Only the active-screen value has history calls: one clears its history, one takes an
        /// unsigned capacity so a negative size cannot be passed, and one takes a long squash
        /// length.
        /// </summary>
        void HistoryClearCurrentStateActiveScreenValue();
        void HistorySetCurrentStateActiveScreenValue(uint capacity);
        void HistorySetSquashCurrentStateActiveScreenValue(long squashLen);

        /// <summary>
        /// IPv6 enabled has a string meta and a bool value, each with its own set and unset.
        /// </summary>
        void CurrentStateIpv6EnabledMeta(string value);

        void UnsetCurrentStateIpv6EnabledMeta();
        void CurrentStateIpv6Enabled(bool value);
        void UnsetCurrentStateIpv6Enabled();

        void UserPreferencesSplitTunnelingEnabledMeta(string betaIndicator);
        void UnsetUserPreferencesSplitTunnelingEnabledMeta();

        /// <summary>
        /// Connection preference, server group, country and city of the user's chosen location;
        /// each is set and unset on its own.
        /// </summary>
        void SetUserPreferencesConnectionPreference(BridaliaConnectionPreference connectionPreference);
        /// <summary>
        /// Server group is an enum, while server country and city are plain strings.
        /// </summary>
        void SetUserPreferencesServerGroup(BridaliaServerGroup serverGroup);
        void UnsetUserPreferencesServerGroup();
        void SetUserPreferencesServerCountry(string serverCountry);
        void UnsetUserPreferencesServerCountry();
        void SetUserPreferencesServerCity(string serverCity);
        void UnsetUserPreferencesServerCity();

        void UserPreferencesDarkWebMonitorEnabledMeta(string value);
        void UnsetUserPreferencesDarkWebMonitorEnabledMeta();

        /// <summary>
        /// Post-quantum has only this setter here, with no Unset counterpart.
        /// </summary>
        void SetUserPreferencesPostQuantumEnabledValue(bool value);

        /// <summary>
        /// These two write current-state flags of the application config and, unlike most setters
        /// above, have no Unset counterpart.
        /// </summary>
        void SetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(bool isLoggedIn);
        void SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(bool meshnetEnabled);
    }
}
