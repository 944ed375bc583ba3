/*
 * Lists dark-web monitor statuses with values Disabled 0 through NoUnresolvedLeaksDetected 2, then
 * Critical 3 through Warning 7.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public enum DarkWebMonitorStatusIndicator
{
    Disabled,
    UnresolvedLeaksDetected,
    NoUnresolvedLeaksDetected,

    // Members the application's callers use
    Critical,
    None,
    Safe,
    Unsafe,
    Warning
}
