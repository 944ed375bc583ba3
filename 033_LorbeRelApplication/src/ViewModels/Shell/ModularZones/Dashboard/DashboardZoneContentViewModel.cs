/*
 * Wraps a dashboard view decorator for the shared zone content base class. It exposes the
 * decorator's Weight and Name.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;

public class DashboardZoneContentViewModel : BaseZoneContentViewModel<DashboardZoneProperties>
{
    private readonly DashboardZoneViewDecorator _view;

    public DashboardZoneContentViewModel(DashboardZoneViewDecorator viewDecorator, IDispatcher dispatcher) 
        : base(viewDecorator, dispatcher)
    {
        _view = viewDecorator;
    }

    /// <summary>
    /// Both values are read from the decorator's Properties on every access rather than copied at
    /// construction.
    /// </summary>
    public int Weight => _view.Properties.Weight;
    public string Name => _view.Properties.Name;
}
