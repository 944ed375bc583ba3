/*
 * Empty Caliburn screen with no state or behavior of its own.
 */
using LorbeRel.Core.Contracts.Interfaces;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard;

public class StatisticsGroupTitleViewModel : Screen
{
    public StatisticsGroupTitleViewModel()
    {
    }
}
