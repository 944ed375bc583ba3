/*
 * Settings a dashboard view carries: a Weight and a Name, empty by default.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public class DashboardZoneProperties
{
    public int Weight { get; set; }

    public string Name { get; set; } = string.Empty;
}
