/*
 * Holds the current state and exposes bool-returning refresh, forced refresh and enable calls,
 * plus Reset.
 */
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

public interface IDarkWebMonitorManager
{
    DarkWebMonitorState CurrentState { get; }
    Task<bool> TryRefreshState();
    Task<bool> TryForceRefreshState();
    Task<bool> TryEnableFeature();
    Task Reset();
}
