/*
 * Lists auto-connect targets; only QuickConnect carries a TranslationKey, and Fastest,
 * FastestServer and RecommendedServer take the values one to three.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Settings
{
    public enum AutoConnectTarget
    {
        [TranslationKey(TranslationKeys.QuickConnect)]
        QuickConnect,

        // Members the application's callers use
        Fastest,
        FastestServer,
        RecommendedServer
    }
}
