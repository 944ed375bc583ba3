/*
 * Supplies the fixed pause choices for threat protection. Each entry pairs a translation key with
 * a duration in minutes.
 */
using LorbeRel.Application.ViewModels.ThreatProtection.Cards;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.ThreatProtection.Pause
{
    public class ThreatProtectionPauseHelper : IThreatProtectionPauseHelper
    {
        public ThreatProtectionPauseButtonEntry[] GeneratePauseOptions()
        {
            // 120 corresponds to two hours, and 0 is paired with PauseForever instead of a length.
            return new ThreatProtectionPauseButtonEntry[]
            {
                new(TranslationKeys.PauseFiveMinutes, 5),
                new(TranslationKeys.PauseThirtyMinutes, 30),
                new(TranslationKeys.PauseTwoHours, 120),
                new(TranslationKeys.PauseForever, 0),
            };
        }
    }
}
