/*
 * A try-style check that returns whether the indicator should change and supplies the new one
 * through an out parameter.
 */
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IDarkWebMonitorIndicatorResolver
{
    bool ShouldUpdateIndicator(DarkWebMonitorStatusIndicator current, out DarkWebMonitorStatusIndicator newIndicator);
}
