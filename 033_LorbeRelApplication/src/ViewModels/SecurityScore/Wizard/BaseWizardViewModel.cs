/*
 * Base for wizard pages. Each page supplies a fixed Order and reports through FeatureIsAvailable
 * whether its feature can be offered, which is true unless overridden. The first and last flags
 * are changed only from outside through the four Set and Unset methods, and they notify only when
 * a flag actually flips.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard;

public abstract class BaseWizardViewModel : Screen
{
    private bool _isFirstPage;
    private bool _isLastPage;
    
    public abstract int Order { get; }

    public bool IsFirstPage
    {
        get => _isFirstPage;
        private set
        {
            if (_isFirstPage == value) return;
            _isFirstPage = value;
            NotifyOfPropertyChange(nameof(IsFirstPage));
        }
    }

    public bool IsLastPage
    {
        get => _isLastPage;
        private set
        {
            if (_isLastPage == value) return;
            _isLastPage = value;
            NotifyOfPropertyChange(nameof(IsLastPage));
        }
    }

    public void UnsetAsFirstPage()
    {
        IsFirstPage = false;
    }

    public void UnsetAsLastPage()
    {
        IsLastPage = false;
    }

    public void SetAsFirstPage()
    {
        IsFirstPage = true;
    }

    public void SetAsLastPage()
    {
        IsLastPage = true;
    }

    public virtual Task<bool> FeatureIsAvailable()
    {
        return Task.FromResult(true);
    }
}
