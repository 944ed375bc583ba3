/*
 * Contract producing the array of pause button entries to show.
 */
using LorbeRel.Application.ViewModels.ThreatProtection.Cards;

namespace LorbeRel.Application.UIServices.ThreatProtection.Pause
{
    public interface IThreatProtectionPauseHelper
    {
        ThreatProtectionPauseButtonEntry[] GeneratePauseOptions();
    }
}
