/*
 * A zone that accepts dashboard views wrapped in DashboardZoneViewDecorator.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public interface IDashboardZone : IZone
{
    void AddView(DashboardZoneViewDecorator view);
}
