/*
 * Chooses what happens to the connection when the app exits; the first three members carry
 * translation keys for their setting titles, and Stay has no key and is a separate value from
 * StayConnected (3 versus 1).
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Settings;

public enum ConnectionBehaviorOnAppExit
{
    [TranslationKey(TranslationKeys.settings_smartConnectionWhenClosingAsk_title)]
    Ask,

    [TranslationKey(TranslationKeys.settings_smartConnectionWhenClosingKeepConnected_title)]
    StayConnected,

    [TranslationKey(TranslationKeys.settings_smartConnectionWhenClosingDisconnect_title)]
    Disconnect,

    // Members the application's callers use
    Stay
}
