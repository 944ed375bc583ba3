/*
 * A Caliburn.Micro screen with no state or behaviour of its own.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection;

public class FeatureListViewModel : Screen
{
    public FeatureListViewModel() { }
}
