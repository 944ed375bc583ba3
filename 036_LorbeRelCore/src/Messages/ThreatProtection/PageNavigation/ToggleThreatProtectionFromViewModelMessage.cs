/*
 * Carries a requested threat protection state from a view model; the nullable flag allows a third,
 * unset value besides on and off.
 */
namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    public class ToggleThreatProtectionFromViewModelMessage
    {
        public ToggleThreatProtectionFromViewModelMessage(bool? threatProtectionEnabled)
        {
            ThreatProtectionEnabled = threatProtectionEnabled;
        }

        public bool? ThreatProtectionEnabled { get; }
    }
}
