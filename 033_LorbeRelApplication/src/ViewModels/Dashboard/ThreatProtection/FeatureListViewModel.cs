/*
 * An empty Caliburn.Micro screen with no state or behavior of its own.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard.ThreatProtection
{
    public class FeatureListViewModel : Screen
    {
    }
}
