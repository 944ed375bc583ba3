using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

/// <summary>
/// Switches threat protection features on and off in order, one change at a time.
/// </summary>
public interface IThreatProtectionStateMachine
{
    ThreatProtectionFeatureState AdAndTrackerBlockerState { get; }

    ThreatProtectionFeatureState AdvancedBrowsingProtectionState { get; }

    /// <summary>
    /// False when the change was not made.
    /// </summary>
    Task<bool> ExecuteStateChange(IThreatProtectionStateAction action, ExecuteAction executeAction, bool forceTurnOn, ThreatProtectionFeatureTrigger trigger);
}
