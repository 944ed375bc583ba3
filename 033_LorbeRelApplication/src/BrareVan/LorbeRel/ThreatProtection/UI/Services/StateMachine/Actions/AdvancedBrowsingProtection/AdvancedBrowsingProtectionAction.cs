/*
 * A sealed marker type with no members beyond the state action interface.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;

public sealed class AdvancedBrowsingProtectionAction : IThreatProtectionStateAction
{
}
