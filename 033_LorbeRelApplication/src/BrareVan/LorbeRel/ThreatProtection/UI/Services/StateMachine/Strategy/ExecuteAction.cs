/*
 * Three action kinds, numbered zero to two in declaration order.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

public enum ExecuteAction
{
    Activate,
    Deactivate,
    SwitchCurrentTo,
}
