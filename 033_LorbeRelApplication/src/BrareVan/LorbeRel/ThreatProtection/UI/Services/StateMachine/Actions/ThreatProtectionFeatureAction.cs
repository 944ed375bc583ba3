/*
 * An empty sealed class that only marks itself as a state action.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;

public sealed class ThreatProtectionFeatureAction : IThreatProtectionStateAction
{
}
