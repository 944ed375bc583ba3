/*
 * An abstract base for old-dashboard feature view models: a Caliburn.Micro conductor over several
 * screens with one active at a time, plus an overridable IsFeatureOn flag that notifies on change.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DashboardOld;

public abstract class BaseDashboardOldFeatureViewModel : Conductor<Screen>.Collection.OneActive
{
    private bool _isFeatureOn;

    protected BaseDashboardOldFeatureViewModel()
    {
    }

    public virtual bool IsFeatureOn
    {
        get => _isFeatureOn;
        set
        {
            if (_isFeatureOn == value)
            {
                return;
            }

            Set(ref _isFeatureOn, value, nameof(IsFeatureOn));
            NotifyOfPropertyChange(nameof(IsFeatureOn));
        }
    }
}
