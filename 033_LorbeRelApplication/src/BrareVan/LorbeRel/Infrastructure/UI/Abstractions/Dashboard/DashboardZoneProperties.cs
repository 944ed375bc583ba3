namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public class DashboardZoneProperties
{
    public int Weight { get; set; }
}
