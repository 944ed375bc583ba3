/*
 * Requests enabling threat protection from the disclaimer, with a DeepScan flag.
 */
namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation
{
    public struct TurnOnThreatProtectionFromDisclaimerMessage
    {
        public bool DeepScan { get; set; }
    }
}
