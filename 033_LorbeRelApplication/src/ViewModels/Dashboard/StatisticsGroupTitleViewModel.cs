using LorbeRel.Core.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard;

/// <summary>
/// Title item for a statistics group; it holds no state of its own.
/// </summary>
public class StatisticsGroupTitleViewModel : Screen
{
    public StatisticsGroupTitleViewModel()
    {
    }
}
