using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Cards
{
    /// <summary>
    /// One pause choice of a protection card: its label and the pause length in minutes (0: until
    /// turned on again).
    /// </summary>
    public record ThreatProtectionPauseButtonEntry(TranslationKeys TranslationKey, int Duration)
    {
        public string Text => TranslationKey.GetValue();
    }
}
