/*
 * Works out which dark web monitor status indicator to show from the manager's current state and
 * whether it differs from the one on display. ShouldUpdateIndicator always sets the new indicator
 * and returns true only when it is not equal to the current one.
 */
namespace LorbeRel.Application.Services.UcpDarkWebMonitor;

using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using LorbeRel.Core.Models;

public sealed class DarkWebMonitorIndicatorResolver : IDarkWebMonitorIndicatorResolver
{
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;

    public DarkWebMonitorIndicatorResolver(IDarkWebMonitorManager darkWebMonitorManager)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
    }

    public bool ShouldUpdateIndicator(
        DarkWebMonitorStatusIndicator current,
        out DarkWebMonitorStatusIndicator newIndicator)
    {
        // A null enabled flag counts as disabled and a missing summary as zero breaches. For
        // example, enabled with 3 unresolved breaches gives Unsafe, and enabled with no summary
        // gives Safe.
        newIndicator = AssessEffectiveStatusIndicator(
           _darkWebMonitorManager.CurrentState.EffectiveIsEnabled ?? false,
           _darkWebMonitorManager.CurrentState.Summary?.TotalUnresolvedBreaches ?? 0);

        return newIndicator != current;
    }

    private static DarkWebMonitorStatusIndicator AssessEffectiveStatusIndicator(bool effectiveIsEnabledState, int unresolvedLeaksCount)
    {
        if (!effectiveIsEnabledState)
        {
            return DarkWebMonitorStatusIndicator.Disabled;
        }

        return GetDarkWebMonitorStatusIndicator(unresolvedLeaksCount);
    }

    private static DarkWebMonitorStatusIndicator GetDarkWebMonitorStatusIndicator(int unresolvedLeaksCount)
    {
        return unresolvedLeaksCount > 0
            ? DarkWebMonitorStatusIndicator.Unsafe
            : DarkWebMonitorStatusIndicator.Safe;
    }
}
