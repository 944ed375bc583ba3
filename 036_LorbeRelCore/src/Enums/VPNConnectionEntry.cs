/*
 * Lists connection actions; only the first five members carry a translation key attribute.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Enums;

public enum VPNConnectionEntry
{
    /// <summary>
    /// Values are implicit, from PauseFor5Mins at 0 through Reconnect at 9, so inserting a member
    /// shifts every later value.
    /// </summary>
    [TranslationKey(TranslationKeys.a5mins)]
    PauseFor5Mins,
    [TranslationKey(TranslationKeys.a15mins)]
    PauseFor15Minutes,
    [TranslationKey(TranslationKeys.a1hr)]
    PauseFor1Hour,
    [TranslationKey(TranslationKeys.DisconnectText)]
    DisconnectText,
    [TranslationKey(TranslationKeys.DashboardVpnReconnect)]
    DashboardVpnReconnect,

    // Members the application's callers use
    Disconnect,
    Pause15,
    Pause1Hour,
    Pause5Min,
    Reconnect
}
