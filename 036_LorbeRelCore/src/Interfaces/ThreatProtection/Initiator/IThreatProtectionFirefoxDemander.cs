namespace LorbeRel.Core.Interfaces.ThreatProtection.Initiator
{
    /// <summary>
    /// The start demander that asks for Firefox to be restarted.
    /// </summary>
    public interface IThreatProtectionFirefoxDemander : IThreatProtectionStartDemander
    {
    }
}
