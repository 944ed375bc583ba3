/*
 * Base for the security score wizard pages. Each subclass supplies a fixed Order. The page's first
 * and last flags are set and cleared from outside through the four methods. FeatureIsAvailable
 * reports true unless a subclass overrides it to report the availability of its own feature.
 */
using LorbeRel.Core.Interfaces;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public abstract class BaseWizardViewModel : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;

        public abstract int Order { get; }
        
        public BaseWizardViewModel(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public bool IsFirstPage { get; private set; } = false;

        public bool IsLastPage { get; private set; } = false;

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
}
