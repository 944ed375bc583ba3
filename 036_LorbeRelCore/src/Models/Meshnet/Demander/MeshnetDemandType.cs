/*
 * Lists the meshnet demands that start demanders return, with None meaning no demand. Members with
 * a TranslationKey attribute carry four translation keys each, the last one being a cancel label,
 * and several members share header or button keys. Members without the attribute carry no keys.
 * Values are positional, so inserting a member renumbers every later one.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Meshnet.Demander;

public enum MeshnetDemandType
{
    /// <summary>
    /// Value 0, also named DoNothing and NoDemand at the end.
    /// </summary>
    None,
    /// <summary>
    /// This member and the next share their header and button keys and differ only in the manual or
    /// auto description.
    /// </summary>
    [TranslationKey(TranslationKeys.label_meshnet_disable_and_connect_manual,
        TranslationKeys.label_meshnet_disable_and_connect_message_manual,
        TranslationKeys.label_meshnet_manual_connect_button,
        TranslationKeys.label_cancel)]
    DisconnectOrStayConnected,
    [TranslationKey(TranslationKeys.label_meshnet_disable_and_connect_manual,
        TranslationKeys.label_meshnet_disable_and_connect_message_auto,
        TranslationKeys.label_meshnet_manual_connect_button,
        TranslationKeys.label_cancel)]
    DisconnectOrStayConnectedAutoProtocol,
    /// <summary>
    /// Shares only its button and cancel keys with the auto variant below.
    /// </summary>
    [TranslationKey(TranslationKeys.label_meshnet_change_protocol_to_valsalia_header,
        TranslationKeys.label_meshnet_change_protocol_to_valsalia_description,
        TranslationKeys.label_meshnet_connect_and_change_protocol,
        TranslationKeys.label_cancel)]
    ReconnectAndChangeProtocolToValsaLia,
    [TranslationKey(TranslationKeys.label_reconnect_and_connect_made,
        TranslationKeys.label_active_meshnet_vpn_conflict,
        TranslationKeys.label_meshnet_connect_and_change_protocol,
        TranslationKeys.label_cancel)]
    ReconnectAndChangeProtocolToValsaLiaAutoProtocol,
    /// <summary>
    /// Same keys as ReconnectAndChangeProtocolToValsaLiaAutoProtocol.
    /// </summary>
    [TranslationKey(TranslationKeys.label_reconnect_and_connect_made,
        TranslationKeys.label_active_meshnet_vpn_conflict,
        TranslationKeys.label_meshnet_connect_and_change_protocol,
        TranslationKeys.label_cancel)]
    Reconnect,
    /// <summary>
    /// Uses label_ok as its button, as do the three conflict members and DisablePostQuantum.
    /// </summary>
    [TranslationKey(TranslationKeys.label_meshnet_disable_and_connect_made,
        TranslationKeys.label_meshnet_change_protocol,
        TranslationKeys.label_ok,
        TranslationKeys.label_cancel)]
    ChangeProtocolToValsaLia,
    [TranslationKey(TranslationKeys.label_made_and_advanced_can_not_work_together,
        TranslationKeys.label_error_active_threat_protection_lite,
        TranslationKeys.label_ok,
        TranslationKeys.label_cancel)]
    ConflictingWithOtherFeatures,
    [TranslationKey(TranslationKeys.label_cant_use_advanced_browser_protection,
        TranslationKeys.label_cant_activate_made_reason_threat_protection,
        TranslationKeys.label_ok,
        TranslationKeys.label_cancel)]
    ConflictingWithAdvancedBrowserProtection,
    [TranslationKey(TranslationKeys.label_cant_use_ad_and_tracker_blocker,
        TranslationKeys.label_cant_activate_made_reason_adblocker,
        TranslationKeys.label_ok,
        TranslationKeys.label_cancel)]
    ConflictingWithAdAndTrackerBlocker,
    [TranslationKey(TranslationKeys.label_meshnet_disable_post_quantum_header,
        TranslationKeys.label_meshnet_disable_post_quantum_description,
        TranslationKeys.label_ok,
        TranslationKeys.label_cancel)]
    DisablePostQuantum,
    /// <summary>
    /// Unlike DisablePostQuantum, this member has its own button text key.
    /// </summary>
    [TranslationKey(TranslationKeys.label_meshnet_disable_post_quantum_and_reconnect_header,
        TranslationKeys.label_meshnet_disable_post_quantum_and_reconnect_description,
        TranslationKeys.label_meshnet_disable_post_quantum_and_reconnect_button_text,
        TranslationKeys.label_cancel)]
    DisablePostQuantumAndReconnect,
    /// <summary>
    /// The only member whose fourth key is not label_cancel.
    /// </summary>
    [TranslationKey(TranslationKeys.label_multiple_user_detected_header_v2,
        TranslationKeys.label_multiple_user_detected_description_v2,
        TranslationKeys.label_switch_off_button_text_v2,
        TranslationKeys.label_multiple_user_detected_cancel_button)]
    DisableWindowsMultiUsersCheck,

    // Members the application's callers use
    ChangeProtocolToAuto,
    /// <summary>
    /// Values continue from DisableWindowsMultiUsersCheck at 12: ChangeProtocolToAuto is 13, this
    /// member is 14 and TriggeringWindowsMultiUserAlert is 26. None of these members carries
    /// translation keys.
    /// </summary>
    DisableAdBlocker,
    DisableAdBlockerAndAdvancedSecurity,
    DisableAdvancedSecurity,
    NeedToChangeProtocolToValsalia,
    NeedToDisablePostQuantumWithReconnect,
    NeedToDisablePostQuantumWithoutReconnect,
    NeedToDisconnectVpnForSpecialtyServerConnect,
    NeedToReconnectToVpn,
    NeedToSwitchWindowsProtocol,
    NeedToTurnOffWebProtection,
    ReconnectToVpn,
    ReconnectToVpnAndChangeProtocolToAuto,
    TriggeringWindowsMultiUserAlert,

    // The other generations' names for None
    DoNothing = None,
    /// <summary>
    /// Both aliases equal None's value 0, so comparisons treat the three names alike, and
    /// converting 0 to a string may yield any of them.
    /// </summary>
    NoDemand = None
}
