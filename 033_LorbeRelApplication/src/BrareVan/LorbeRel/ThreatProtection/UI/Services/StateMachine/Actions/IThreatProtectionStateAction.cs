namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

/// <summary>
/// The threat protection feature a state change is about.
/// </summary>
public interface IThreatProtectionStateAction
{
}
