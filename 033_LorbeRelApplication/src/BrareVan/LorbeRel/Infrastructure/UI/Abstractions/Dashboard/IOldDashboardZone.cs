/*
 * A second zone contract, marked obsolete, taking the same dashboard view decorators.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

[Obsolete("Exists for transition period, will be removed")]
public interface IOldDashboardZone : IZone
{
    void AddView(DashboardZoneViewDecorator view);
}
