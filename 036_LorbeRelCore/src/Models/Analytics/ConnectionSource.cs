/*
 * Places a connection can be started from; only Dashboard carries an analytics description, and
 * the values number implicitly from 0 in declaration order.
 */
using LorbeRel.Core.Contracts.Attributes;

namespace LorbeRel.Core.Models.Analytics;
public enum ConnectionSource
{
    [AnalyticsDescription("dashboard_screen")]
    Dashboard,
    CommandLine,
    JumpList,
    SidePanel,
    Map,

    // Members the application's callers use
    Application,
    Cli,
    DashboardHomeScreen,
    FastConnect,
    Flyout,
    FsRecentConnections,
    RecommendedServersMap,
    SidePanelRecents
}
