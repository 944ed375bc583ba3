using BridaLia.Package.Interfaces;
using moose.bridalia;
using System;
using System.Runtime.InteropServices;

namespace FendaTo.BridaLia
{
	///<summary>
	///Application context
	///</summary>
	public class BridaLiaContext : IBridaLiaContext
	{
		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Session context screen opened
		///</remarks>
		public void SetCurrentStateActiveScreenMeta(
			string value)
		{
			// This class keeps no fields; every method is one native call, so all context lives in
			// the native library. This writes only the meta field of currentState.activeScreen,
			// and the screen name itself goes through SetCurrentStateActiveScreen.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_activeScreen_meta(
				value);
		}

		/// <remarks>
		///Session context screen opened
		///</remarks>
		public void UnsetCurrentStateActiveScreenMeta()
		{
			// Clears only the meta field of activeScreen.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_activeScreen_meta();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Session context screen name
		///</remarks>
		public void SetCurrentStateActiveScreen(
			string value)
		{
			// The screen name goes to the activeScreen value field, the one field in this class
			// with history calls.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_activeScreen_value(
				value);
		}

		/// <remarks>
		///Session context screen name
		///</remarks>
		public void UnsetCurrentStateActiveScreen()
		{
			// Clears the current screen name; the history calls for this field are separate.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_activeScreen_value();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///What to do when app closes, VPN connected
		///</remarks>
		public void SetUserPreferencesConnectionAfterQuittingTypeMeta(
			string value)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_meta(
				value);
		}

		/// <remarks>
		///What to do when app closes, VPN connected
		///</remarks>
		public void UnsetUserPreferencesConnectionAfterQuittingTypeMeta()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_meta();
		}

		/// <param name="type">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///What to do when app closes, VPN connected
		///</remarks>
		public void SetUserPreferencesConnectionAfterQuittingType(
			BridaliaVpnConnectionAfterQuittingType type)
		{
			// The enum goes to the value field. The string for this key is written by
			// SetUserPreferencesConnectionAfterQuittingTypeMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_value(
				type);
		}

		/// <remarks>
		///What to do when app closes, VPN connected
		///</remarks>
		public void UnsetUserPreferencesConnectionAfterQuittingType()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_value();
		}

		/// <param name="activeNetworkType">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///The type of network device that is currently in use.
		///Values: "wifi", "ethernet"
		///</remarks>
		public void CurrentStateActiveNetworkInterface(
			BridaliaNetworkInterfaceType activeNetworkType)
		{
			// Though named without a Set prefix, this writes the activeNetworkInterface value.
			// CurrentStateActiveNetworkInterfaceMeta writes the meta string.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_activeNetworkInterface_value(
				activeNetworkType);
		}

		/// <param name="enabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Indicates if threat protection is active only due to VPN disconnection
		///</remarks>
		public void CurrentStateThreatProtectionLiteEnabled(
			bool enabled)
		{
			// This is currentState.threatProtectionLiteEnabled. The userPreferences field with the
			// same name is set by UserPreferencesThreatProtectionLiteEnabled, and each field has
			// its own unset.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_value(
				enabled);
		}

		/// <param name="isOpenVpn">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Identifies if currentState.protocol is using OpenVPN or WireGuard
		///</remarks>
		public void CurrentStateIsOnVpn(
			bool isOpenVpn)
		{
			// The bool is written to currentState.isOnVpn and cleared by UnsetCurrentStateIsOnVpn.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_isOnVpn_value(
				isOpenVpn);
		}

		/// <param name="ispAsn">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current ISP ASN
		///</remarks>
		public void CurrentStateIspAsn(
			string ispAsn)
		{
			// The ASN is passed as a string, so any formatting is up to the caller.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_ispAsn_value(
				ispAsn);
		}

		/// <param name="isp">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current ISP
		///</remarks>
		public void CurrentStateIsp(
			string isp)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_isp_value(
				isp);
		}

		/// <param name="date">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Device location last cache date
		///</remarks>
		public void CurrentStateLastCacheDate(
			global::System.Int32 date)
		{
			// The date is a 32-bit int. Its unit and epoch are the caller's choice, because
			// nothing here converts or checks it.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_lastCacheDate_value(
				date);
		}

		/// <param name="networkType">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Type of network
		///</remarks>
		public void CurrentStateMobileNetworkType(
			BridaliaMobileNetworkType networkType)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_mobileNetworkType_value(
				networkType);
		}

		/// <param name="protocol">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///name of the VPN protocol
		///Values: "UDP", "TCP"
		///</remarks>
		public void CurrentStateProtocol(
			BridaliaVpnConnectionProtocol protocol)
		{
			// The enum goes into the currentState.protocol value field. Free text for the same key
			// goes through CurrentStateProtocolMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_protocol_value(
				protocol);
		}

		/// <param name="protocol">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///name of the VPN protocol
		///Values: "UDP", "TCP"
		///</remarks>
		public void CurrentStateProtocolMeta(
			string protocol)
		{
			// Writes the protocol meta string. It is cleared by UnsetCurrentStateProtocolMeta, a
			// call separate from the value's unset.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_protocol_meta(
				protocol);
		}

		/// <param name="securityScore">
		/// 
		/// Required length: -
		/// 
		///Minimum value: 0
		///</param>
		/// <remarks>
		///User security score.
		///</remarks>
		public void CurrentStateSecurityScore(
			global::System.Int32 securityScore)
		{
			// No range check happens here, so a negative score reaches the native call as given.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_securityScore_value(
				securityScore);
		}

		/// <param name="serverCity">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current server city
		///</remarks>
		public void CurrentStateServerCity(
			string serverCity)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_serverCity_value(
				serverCity);
		}

		/// <param name="serverCountry">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current server country
		///</remarks>
		public void CurrentStateServerCountry(
			string serverCountry)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_serverCountry_value(
				serverCountry);
		}

		/// <param name="serverDomain">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current server domain
		///</remarks>
		public void CurrentStateServerDomain(
			string serverDomain)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_serverDomain_value(
				serverDomain);
		}

		/// <param name="serverGroup">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current server group
		///</remarks>
		public void CurrentStateServerGroup(
			string serverGroup)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_serverGroup_value(
				serverGroup);
		}

		/// <param name="ip">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///current server IP
		///</remarks>
		public void CurrentStateServerIp(
			string ip)
		{
			// The IP arrives as a string and is not parsed or validated here.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_serverIp_value(
				ip);
		}

		/// <param name="technology">
		/// 
		/// Required length: -
		/// 
		///Values: "openvpn_tcp", "openvpn_udp", "calrorio"
		///</param>
		public void CurrentStateTechnology(
			BridaliaVpnConnectionTechnology technology)
		{
			// Writes the currentState technology value; the string form goes to the meta field
			// through CurrentStateTechnologyMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_technology_value(
				technology);
		}

		/// <param name="technology">
		/// 
		/// Required length: -
		/// 
		///Values: "openvpn_tcp", "openvpn_udp", "calrorio"
		///</param>
		public void CurrentStateTechnologyMeta(
			string technology)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_technology_meta(
				technology);
		}

		/// <param name="testGroup">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Session test group
		///</remarks>
		public void CurrentStateTestGroup(
			string testGroup)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_testGroup_value(
				testGroup);
		}

		/// <param name="city">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///ISO 3166-2 city code
		///</remarks>
		public void CurrentStateLocationCity(
			string city)
		{
			// Despite the CurrentState prefix, the location setters write context.device.location,
			// not application.config.currentState.
			moosebridaliacsharp.bridalia_set_context_device_location_city(
				city);
		}

		/// <param name="country">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///ISO 3166-1 country code
		///</remarks>
		public void CurrentStateLocationCountry(
			string country)
		{
			// Country goes to device.location next to city and region. The three are set by
			// separate calls, so a caller must set each one it needs.
			moosebridaliacsharp.bridalia_set_context_device_location_country(
				country);
		}

		/// <param name="region">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///ISO 3166-2 region code
		///</remarks>
		public void CurrentStateLocationRegion(
			string region)
		{
			// Region goes to device.location through its own call, separate from city and country.
			moosebridaliacsharp.bridalia_set_context_device_location_region(
				region);
		}

		/// <param name="date">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///The date when access token is last renewed.
		///</remarks>
		public void CurrentStateTokenRenewDate(
			int date)
		{
			// The token renew date is a 32-bit int with no conversion here. A string form goes to
			// the meta field through CurrentStateTokenRenewDateMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_tokenRenewDate_value(
				date);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///The date when access token is last renewed.
		///</remarks>
		public void CurrentStateTokenRenewDateMeta(
			string value)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_tokenRenewDate_meta(
				value);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///The type of network device that is currently in use.
		///Values: "wifi", "ethernet"
		///</remarks>
		public void CurrentStateActiveNetworkInterfaceMeta(
			string value)
		{
			// Meta string for activeNetworkInterface, cleared by
			// UnsetCurrentStateActiveNetworkInterfaceMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_activeNetworkInterface_meta(
				value);
		}

		/// <param name="autoConnectEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Auto connect setting state
		///</remarks>
		public void UserPreferencesAutoConnectEnabled(
			bool autoConnectEnabled)
		{
			// Each userPreferences setter below makes one native set call and has an Unset partner
			// that clears the same field.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_autoConnectEnabled_value(
				autoConnectEnabled);
		}

		/// <param name="autoConnectType">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Auto connect setting type used
		///</remarks>
		public void UserPreferencesAutoConnectType(
			BridaliaVpnAutoConnectType autoConnectType)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_autoConnectType_value(
				autoConnectType);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Auto connect setting type used
		///</remarks>
		public void SetUserPreferencesAutoConnectMeta(
			string value)
		{
			// The method name drops "Type", but the native field written is the autoConnectType
			// meta. The enum value is set by UserPreferencesAutoConnectType.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_autoConnectType_meta(
				value);
		}

		/// <remarks>
		///Auto connect setting type used
		///</remarks>
		public void UnsetUserPreferencesAutoConnectMeta()
		{
			// Clears only the autoConnectType meta field; the enum value needs
			// UnsetUserPreferencesAutoConnectType.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_autoConnectType_meta();
		}

		/// <param name="customDnsEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Custom DNS setting state
		///</remarks>
		public void UserPreferencesCustomDnsEnabled(
			bool customDnsEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_customDnsEnabled_value(
				customDnsEnabled);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Custom DNS setting state
		///</remarks>
		public void UserPreferencesCustomDnsMeta(
			string value)
		{
			// Writes the customDnsEnabled meta string, kept apart from the bool set by
			// UserPreferencesCustomDnsEnabled.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_customDnsEnabled_meta(
				value);
		}

		/// <param name="threatProtectionLiteEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///ThreatProtectionLite setting
		///</remarks>
		public void UserPreferencesThreatProtectionLiteEnabled(
			bool threatProtectionLiteEnabled)
		{
			// This is userPreferences.threatProtectionLiteEnabled, separate from the currentState
			// field with the same name written by CurrentStateThreatProtectionLiteEnabled.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_value(
				threatProtectionLiteEnabled);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Background processes setting state
		///</remarks>
		public void UserPreferencesBackgroundProcessesEnabled(
			bool value)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_value(
				value);
		}

		/// <param name="colorTheme">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Color theme setting selected
		///</remarks>
		public void UserPreferencesColorTheme(
			BridaliaColorTheme colorTheme)
		{
			// The native field is appColorTheme, and the enum is passed through as given.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_appColorTheme_value(
				colorTheme);
		}

		/// <param name="darkWebMonitorEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Dark Web Monitor setting
		///</remarks>
		public void UserPreferencesDarkWebMonitorEnabled(
			bool darkWebMonitorEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_value(
				darkWebMonitorEnabled);
		}

		/// <param name="inAppNotificationsEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///In-app notifications setting state
		///</remarks>
		public void UserPreferencesInAppNotificationsEnabled(
			bool inAppNotificationsEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_value(
				inAppNotificationsEnabled);
		}

		/// <param name="killSwitchEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Kill switch setting state
		///</remarks>
		public void UserPreferencesKillSwitchEnabled(
			bool killSwitchEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_killSwitchEnabled_value(
				killSwitchEnabled);
		}

		/// <param name="mode">
		/// 
		/// Required length: -
		/// 
		///Values: "always", "off", "normal"
		///</param>
		/// <remarks>
		///Network lock setting mode
		///</remarks>
		public void UserPreferencesKillSwitchEnabledMeta(
			string mode)
		{
			// The mode string goes to the killSwitchEnabled meta, while the bool is set by
			// UserPreferencesKillSwitchEnabled. Each has its own unset.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_killSwitchEnabled_meta(
				mode);
		}

		/// <param name="localNetworkDiscoveryAllowed">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Local network discovery setting state
		///</remarks>
		public void UserPreferencesLocalNetworkDiscoveryAllowed(
			bool localNetworkDiscoveryAllowed)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value(
				localNetworkDiscoveryAllowed);
		}

		/// <param name="meteredVpnConnectionEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Metered VPN setting state
		///</remarks>
		public void UserPreferencesMeteredVpnConnectionEnabled(
			bool meteredVpnConnectionEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_value(
				meteredVpnConnectionEnabled);
		}

		/// <param name="mfaEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Sets whether User has MFA enabled
		///</remarks>
		public void UserPreferencesMfaEnabled(
			bool mfaEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_mfaEnabled_value(
				mfaEnabled);
		}

		/// <param name="obfuscationEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Obfuscation setting state
		///</remarks>
		public void UserPreferencesObfuscationEnabled(
			bool obfuscationEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_obfuscationEnabled_value(
				obfuscationEnabled);
		}

		/// <param name="protocol">
		/// 
		/// Required length: -
		/// 
		///Values: "UDP", "TCP", "CalroRio", "WireGuard7", "WireGuard8-quantumresistant", "WireGuard8", "WireGuard9-quantumresistant", "ValsaLia", "ValsaLia-quantumresistant", "OpenVPNUDP", "OpenVPNTCP", "automatic"
		///</param>
		/// <remarks>
		///Name of the VPN protocol
		///</remarks>
		public void UserPreferencesProtocol(
			BridaliaVpnConnectionProtocol protocol)
		{
			// userPreferences.protocol is separate from currentState.protocol, though both take
			// BridaliaVpnConnectionProtocol.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_protocol_value(
				protocol);
		}

		/// <param name="pushNotificationsEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Push notifications setting state
		///</remarks>
		public void UserPreferencesPushNotificationsEnabled(
			bool pushNotificationsEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_value(
				pushNotificationsEnabled);
		}

		/// <param name="splitTunnelingEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///SplitTunneling setting state
		///</remarks>
		public void UserPreferencesSplitTunnelingEnabled(
			bool splitTunnelingEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_value(
				splitTunnelingEnabled);
		}

		/// <param name="betaIndicator">
		/// 
		/// Required length: -
		/// 
		///Values: "true", "false"
		///</param>
		/// <remarks>
		///SplitTunneling setting has the beta indicator
		///</remarks>
		public void UserPreferencesSplitTunnelingEnabledMeta(
			string betaIndicator)
		{
			// The beta indicator is a string, "true" or "false", stored as the
			// splitTunnelingEnabled meta. The bool value is set by a separate call.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_meta(
				betaIndicator);
		}

		/// <param name="tapJackingProtectionEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///TapJacking protection setting state
		///</remarks>
		public void UserPreferencesTapJackingProtectionEnabled(
			bool tapJackingProtectionEnabled)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_value(
				tapJackingProtectionEnabled);
		}

		/// <param name="technology">
		/// 
		/// Required length: -
		/// 
		///Values: "openvpn_udp", "openvpn_tcp", "calrorio"
		///</param>
		public void UserPreferencesTechnology(
			BridaliaVpnConnectionTechnology technology)
		{
			// This is the userPreferences technology, separate from the currentState technology
			// written by CurrentStateTechnology.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_technology_value(
				technology);
		}

		/// <param name="technologyProtocol">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Name of the VPN protocol
		///</remarks>
		public void UserPreferencesTechnologyProtocol(
			string technologyProtocol)
		{
			// Writes the technology meta field, not the protocol field.
			// UnsetUserPreferencesTechnologyProtocol clears it.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_technology_meta(
				technologyProtocol);
		}

		/// <param name="threatProtectionMetaValue">
		/// 
		/// Required length: -
		/// 
		///Values: "connected", "local", "off-level-high", "off-level-medium", "off-level-off", "tds"
		///</param>
		/// <remarks>
		///Actual state of Threat Protection
		///</remarks>
		public void UserPreferencesThreatProtectionMeta(
			string threatProtectionMetaValue)
		{
			// The native field is spelled threatprotectionEnabled. This writes its meta string,
			// which is set apart from the bool value written by
			// UserPreferencesThreatProtectionEnabled.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_meta(
				threatProtectionMetaValue);
		}

		/// <param name="threatProtectionEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Threatprotection enabled desired setting
		///</remarks>
		public void UserPreferencesThreatProtectionEnabled(
			bool threatProtectionEnabled)
		{
			// Writes only the bool value; the meta string with its six listed states is a separate
			// call.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_value(
				threatProtectionEnabled);
		}

		/// <param name="language">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///UI Language setting selected
		///</remarks>
		public void UserPreferencesUiLanguage(
			BridaliaUiLanguage language)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_uiLanguage_value(
				language);
		}

		/// <param name="privateNetworkEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Private Network (Meshnet) setting state
		///</remarks>
		public void UserPreferencesPrivateNetworkEnabled(
			bool privateNetworkEnabled)
		{
			// The native field name differs from this method's name.
			// UnsetUserPreferencesPrivateNetworkEnabled clears the same field.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_meshnetEnabled_value(
				privateNetworkEnabled);
		}

		/// <param name="val">
		/// 
		/// Required length: -
		/// 
		///</param>
		public void UserPreferencesProtocolMeta(
			string val)
		{
			// Free-text meta for userPreferences.protocol, cleared by
			// UnsetUserPreferencesProtocolMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_protocol_meta(
				val);
		}

		/// <remarks>
		///The type of network device that is currently in use.
		///Values: "wifi", "ethernet"
		///</remarks>
		public void UnsetCurrentStateActiveNetworkInterfaceMeta()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_activeNetworkInterface_meta();
		}

		public void UnsetUserPreferencesProtocolMeta()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_protocol_meta();
		}

		/// <remarks>
		///The type of network device that is currently in use.
		///Values: "wifi", "ethernet"
		///</remarks>
		public void UnsetCurrentStateActiveNetworkInterface()
		{
			// Clears only the value field; the meta is cleared by
			// UnsetCurrentStateActiveNetworkInterfaceMeta.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_activeNetworkInterface_value();
		}

		/// <remarks>
		///Indicates if threat protection is active only due to VPN disconnection
		///</remarks>
		public void UnsetCurrentStateThreatProtectionLiteEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_value();
		}

		/// <remarks>
		///Identifies if currentState.protocol is using OpenVPN or WireGuard
		///</remarks>
		public void UnsetCurrentStateIsOnVpn()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_isOnVpn_value();
		}

		/// <remarks>
		///current ISP ASN
		///</remarks>
		public void UnsetCurrentStateIspAsn()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_ispAsn_value();
		}

		/// <remarks>
		///current ISP
		///</remarks>
		public void UnsetCurrentStateIsp()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_isp_value();
		}

		/// <remarks>
		///Device location last cache date
		///</remarks>
		public void UnsetCurrentStateLastCacheDate()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_lastCacheDate_value();
		}

		/// <remarks>
		///Type of network
		///</remarks>
		public void UnsetCurrentStateMobileNetworkType()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_mobileNetworkType_value();
		}

		/// <remarks>
		///name of the VPN protocol
		///Values: "UDP", "TCP"
		///</remarks>
		public void UnsetCurrentStateProtocol()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_protocol_value();
		}

		/// <remarks>
		///name of the VPN protocol
		///Values: "UDP", "TCP"
		///</remarks>
		public void UnsetCurrentStateProtocolMeta()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_protocol_meta();
		}

		/// <summary>
		/// In this class only the activeScreen value field has history calls: this clear, a
		/// capacity setter and a squash length setter. They are separate calls from
		/// UnsetCurrentStateActiveScreen.
		/// </summary>
		public void HistoryClearCurrentStateActiveScreenValue()
		{
			moosebridaliacsharp.bridalia_history_clear_context_application_config_currentState_activeScreen_value();
		}

		/// <param name="capacity">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Session context screen name
		///</remarks>
		public void HistorySetCurrentStateActiveScreenValue(
			global::System.UInt32 capacity)
		{
			// Capacity is unsigned 32-bit, so a negative value cannot be passed. Zero goes to the
			// native call as given.
			moosebridaliacsharp.bridalia_history_set_capacity_context_application_config_currentState_activeScreen_value(
				capacity);
		}

		/// <param name="squashLen">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Session context screen name
		///</remarks>
		public void HistorySetSquashCurrentStateActiveScreenValue(
			global::System.Int64 squashLen)
		{
			// squashLen is a signed 64-bit value and is passed on without a check, so a negative
			// length reaches the native call.
			moosebridaliacsharp.bridalia_history_set_squash_len_context_application_config_currentState_activeScreen_value(
				squashLen);
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///Values: "true", "false"
		///</param>
		/// <remarks>
		///Indicates whether this device has IPv6 support
		///</remarks>
		public void CurrentStateIpv6EnabledMeta(
			string value)
		{
			// The meta takes the text "true" or "false", while CurrentStateIpv6Enabled takes a
			// bool for the value field. Each is cleared by its own unset.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_ipv6Enabled_meta(
				value);
		}

		/// <remarks>
		///Indicates whether this device has IPv6 support
		///</remarks>
		public void UnsetCurrentStateIpv6EnabledMeta()
		{
			// Clears only the meta text; the bool goes through UnsetCurrentStateIpv6Enabled.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_ipv6Enabled_meta();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Indicates whether this device has IPv6 support
		///</remarks>
		public void CurrentStateIpv6Enabled(
			bool value)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_ipv6Enabled_value(
				value);
		}

		/// <remarks>
		///Indicates whether this device has IPv6 support
		///</remarks>
		public void UnsetCurrentStateIpv6Enabled()
		{
			// Clears only the bool value; the meta text needs UnsetCurrentStateIpv6EnabledMeta.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_ipv6Enabled_value();
		}

		/// <remarks>
		///User security score.
		///</remarks>
		public void UnsetCurrentStateSecurityScore()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_securityScore_value();
		}

		/// <remarks>
		///current server city
		///</remarks>
		public void UnsetCurrentStateServerCity()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_serverCity_value();
		}

		/// <remarks>
		///current server country
		///</remarks>
		public void UnsetCurrentStateServerCountry()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_serverCountry_value();
		}

		/// <remarks>
		///current server domain
		///</remarks>
		public void UnsetCurrentStateServerDomain()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_serverDomain_value();
		}

		/// <remarks>
		///current server group
		///</remarks>
		public void UnsetCurrentStateServerGroup()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_serverGroup_value();
		}

		/// <remarks>
		///current server IP
		///</remarks>
		public void UnsetCurrentStateServerIp()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_serverIp_value();
		}

		/// <remarks>
		///Values: "openvpn_tcp", "openvpn_udp", "calrorio"
		///</remarks>
		public void UnsetCurrentStateTechnology()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_technology_value();
		}

		/// <remarks>
		///Values: "openvpn_tcp", "openvpn_udp", "calrorio"
		///</remarks>
		public void UnsetCurrentStateTechnologyProtocol()
		{
			// This and UnsetCurrentStateTechnologyMeta make the same native call. Both clear the
			// currentState technology meta field, so calling either one is enough.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_technology_meta();
		}

		/// <remarks>
		///Values: "openvpn_tcp", "openvpn_udp", "calrorio"
		///</remarks>
		public void UnsetCurrentStateTechnologyMeta()
		{
			// This is the same call as UnsetCurrentStateTechnologyProtocol. The technology value
			// field is cleared only by UnsetCurrentStateTechnology.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_technology_meta();
		}

		/// <remarks>
		///Session test group
		///</remarks>
		public void UnsetCurrentStateTestGroup()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_testGroup_value();
		}

		/// <remarks>
		///The date when access token is last renewed.
		///</remarks>
		public void UnsetCurrentStateTokenRenewDate()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_tokenRenewDate_value();
		}

		/// <remarks>
		///The date when access token is last renewed.
		///</remarks>
		public void UnsetCurrentStateTokenRenewDateMeta()
		{
			// Clears only the token date meta string; the int value needs
			// UnsetCurrentStateTokenRenewDate.
			moosebridaliacsharp.bridalia_unset_context_application_config_currentState_tokenRenewDate_meta();
		}

		/// <remarks>
		///Auto connect setting state
		///</remarks>
		public void UnsetUserPreferencesAutoConnectEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_value();
		}

		/// <remarks>
		///Auto connect setting type used
		///</remarks>
		public void UnsetUserPreferencesAutoConnectType()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_autoConnectType_value();
		}

		/// <remarks>
		///Custom DNS setting state
		///</remarks>
		public void UnsetUserPreferencesCustomDnsEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_customDnsEnabled_value();
		}

		/// <remarks>
		///Custom DNS setting state
		///</remarks>
		public void UnsetUserPreferencesCustomDnsMeta()
		{
			// Clears only the customDnsEnabled meta; UnsetUserPreferencesCustomDnsEnabled clears
			// the bool.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_customDnsEnabled_meta();
		}

		/// <remarks>
		///ThreatProtectionLite setting
		///</remarks>
		public void UnsetUserPreferencesThreatProtectionLiteEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_value();
		}

		/// <remarks>
		///Background processes setting state
		///</remarks>
		public void UnsetUserPreferencesBackgroundProcessesEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_value();
		}

		/// <remarks>
		///Color theme setting selected
		///</remarks>
		public void UnsetUserPreferencesColorTheme()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_appColorTheme_value();
		}

		/// <remarks>
		///Dark Web Monitor setting
		///</remarks>
		public void UnsetUserPreferencesDarkWebMonitorEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_value();
		}

		/// <remarks>
		///In-app notifications setting state
		///</remarks>
		public void UnsetUserPreferencesInAppNotificationsEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_value();
		}

		/// <remarks>
		///Kill switch setting state
		///</remarks>
		public void UnsetUserPreferencesKillSwitchEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_value();
		}

		/// <remarks>
		///Network lock setting mode
		///</remarks>
		public void UnsetUserPreferencesKillSwitchEnabledMeta()
		{
			// Clears only the mode string; the bool needs UnsetUserPreferencesKillSwitchEnabled.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_meta();
		}

		/// <remarks>
		///Local network discovery setting state
		///</remarks>
		public void UnsetUserPreferencesLocalNetworkDiscoveryAllowed()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value();
		}

		/// <remarks>
		///Metered VPN setting state
		///</remarks>
		public void UnsetUserPreferencesMeteredVpnConnectionEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_value();
		}

		/// <remarks>
		///Sets whether User has MFA enabled
		///</remarks>
		public void UnsetUserPreferencesMfaEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_mfaEnabled_value();
		}

		/// <remarks>
		///Obfuscation setting state
		///</remarks>
		public void UnsetUserPreferencesObfuscationEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_value();
		}

		/// <remarks>
		///Name of the VPN protocol
		///Values: "UDP", "TCP", "CalroRio", "WireGuard7", "WireGuard8-quantumresistant", "WireGuard8", "WireGuard9-quantumresistant", "ValsaLia", "ValsaLia-quantumresistant", "OpenVPNUDP", "OpenVPNTCP", "automatic"
		///</remarks>
		public void UnsetUserPreferencesProtocol()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_protocol_value();
		}

		/// <remarks>
		///Push notifications setting state
		///</remarks>
		public void UnsetUserPreferencesPushNotificationsEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_value();
		}

		/// <param name="metadata">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Remote access connectivity setup
		///</remarks>
		public void SetUserPreferencesRemoteAccessEnabledMeta(
			string metadata)
		{
			// The remote access meta is a free string, while the bool is written by
			// SetUserPreferencesRemoteAccessEnabledValue. Each has its own unset.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_meta(
				metadata);
		}

		/// <remarks>
		///Remote access connectivity setup
		///</remarks>
		public void UnsetUserPreferencesRemoteAccessEnabledMeta()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_meta();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Remote access connectivity setup
		///</remarks>
		public void SetUserPreferencesRemoteAccessEnabledValue(
			bool value)
		{
			// Writes only the bool value; the metadata string is set through
			// SetUserPreferencesRemoteAccessEnabledMeta.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_value(
				value);
		}

		/// <remarks>
		///Remote access connectivity setup
		///</remarks>
		public void UnsetUserPreferencesRemoteAccessEnabledValue()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_value();
		}

		/// <remarks>
		///SplitTunneling setting state
		///</remarks>
		public void UnsetUserPreferencesSplitTunnelingEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_value();
		}

		/// <remarks>
		///SplitTunneling setting has the beta indicator
		///</remarks>
		public void UnsetUserPreferencesSplitTunnelingEnabledMeta()
		{
			// Clears only the beta indicator string, not the bool value.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_meta();
		}

		/// <remarks>
		///TapJacking protection setting state
		///</remarks>
		public void UnsetUserPreferencesTapJackingProtectionEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_value();
		}

		/// <remarks>
		///Values: "openvpn_udp", "openvpn_tcp", "calrorio"
		///</remarks>
		public void UnsetUserPreferencesTechnology()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_technology_value();
		}

		/// <remarks>
		///Name of the VPN protocol
		///</remarks>
		public void UnsetUserPreferencesTechnologyProtocol()
		{
			// Clears the userPreferences technology meta, the pair of
			// UserPreferencesTechnologyProtocol. The technology enum is cleared by
			// UnsetUserPreferencesTechnology.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_technology_meta();
		}

		/// <remarks>
		///Actual state of Threat Protection
		///</remarks>
		public void UnsetUserPreferencesThreatprotectionEnabled()
		{
			// Clears only the bool value. This call does not touch the meta string set by
			// UserPreferencesThreatProtectionMeta.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_value();
		}

		/// <remarks>
		///UI Language setting selected
		///</remarks>
		public void UnsetUserPreferencesUiLanguage()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_uiLanguage_value();
		}

		/// <remarks>
		///Private Network (Meshnet) setting state
		///</remarks>
		public void UnsetUserPreferencesPrivateNetworkEnabled()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_meshnetEnabled_value();
		}

		/// <param name="connectionPreference">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Server selection: automatic or manual
		///</remarks>
		public void SetUserPreferencesConnectionPreference(
			BridaliaConnectionPreference connectionPreference)
		{
			// Only the value field; the pick itself goes to serverGroup, serverCountry and serverCity.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_connectionPreference_value(
				connectionPreference);
		}

		/// <param name="serverGroup">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Server group the user picked
		///</remarks>
		public void SetUserPreferencesServerGroup(
			BridaliaServerGroup serverGroup)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_serverGroup_value(
				serverGroup);
		}

		/// <remarks>
		///Server group the user picked
		///</remarks>
		public void UnsetUserPreferencesServerGroup()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_serverGroup_value();
		}

		/// <param name="serverCountry">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Server country the user picked
		///</remarks>
		public void SetUserPreferencesServerCountry(
			string serverCountry)
		{
			// This is userPreferences.serverCountry; CurrentStateServerCountry writes the connected server's.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_serverCountry_value(
				serverCountry);
		}

		/// <remarks>
		///Server country the user picked
		///</remarks>
		public void UnsetUserPreferencesServerCountry()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_serverCountry_value();
		}

		/// <param name="serverCity">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Server city the user picked
		///</remarks>
		public void SetUserPreferencesServerCity(
			string serverCity)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_serverCity_value(
				serverCity);
		}

		/// <remarks>
		///Server city the user picked
		///</remarks>
		public void UnsetUserPreferencesServerCity()
		{
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_serverCity_value();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Dark Web Monitor setting
		///</remarks>
		public void UserPreferencesDarkWebMonitorEnabledMeta(
			string value)
		{
			// Writes only the meta string; UserPreferencesDarkWebMonitorEnabled writes the bool.
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_meta(
				value);
		}

		/// <remarks>
		///Dark Web Monitor setting
		///</remarks>
		public void UnsetUserPreferencesDarkWebMonitorEnabledMeta()
		{
			// Clears only the meta string, not the bool value.
			moosebridaliacsharp.bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_meta();
		}

		/// <param name="value">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Post-quantum encryption setting state
		///</remarks>
		public void SetUserPreferencesPostQuantumEnabledValue(
			bool value)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_userPreferences_postQuantumEnabled_value(
				value);
		}

		/// <param name="isLoggedIn">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Indicates if a user is logged in
		///</remarks>
		public void SetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(
			bool isLoggedIn)
		{
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_isLoggedIn_value(
				isLoggedIn);
		}

		/// <param name="meshnetEnabled">
		/// 
		/// Required length: -
		/// 
		///</param>
		/// <remarks>
		///Indicates if Meshnet is currently enabled
		///</remarks>
		public void SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(
			bool meshnetEnabled)
		{
			// currentState.meshnetEnabled; UserPreferencesPrivateNetworkEnabled writes the userPreferences field.
			moosebridaliacsharp.bridalia_set_context_application_config_currentState_meshnetEnabled_value(
				meshnetEnabled);
		}

	}
}
