/*
 * Passes the view and dispatcher straight to DashboardZoneContentViewModel and adds nothing; the
 * old dashboard zone wraps each added view in it.
 */
using System;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;

[Obsolete("Exists for transition period, will be removed")]
public class OldDashboardZoneContentViewModel : DashboardZoneContentViewModel
{
    public OldDashboardZoneContentViewModel(DashboardZoneViewDecorator content, IDispatcher dispatcher) : base(content,
        dispatcher)
    { }
}
