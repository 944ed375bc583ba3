/*
 * An empty sealed marker that implements the state action interface and adds no members.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;

public sealed class AdAndTrackerBlockerAction : IThreatProtectionStateAction
{
}
