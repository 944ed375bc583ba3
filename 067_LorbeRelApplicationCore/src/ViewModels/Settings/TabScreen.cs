/*
 * Base screen for settings tabs. The constructor fixes an analytics category, an analytics action
 * and a tab name, and subclasses override the empty OnTabInitializingAsync and CheckIfFaulty
 * hooks. IsFaulty and Available raise change notifications through Set, and Available starts as
 * true. Weight is a plain settable value. ActivateAsync and DeactivateAsync are public entry
 * points that call the protected OnActivateAsync and OnDeactivateAsync hooks directly, and
 * deactivation always passes close as true.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Settings
{
    public class TabScreen : Screen, ITabScreen
    {
        private bool _isFaulty;

        public string AnalyticsCategory { get; }

        public string AnalyticsAction { get; }

        public string TabName { get; }

        private bool _available = true;

        protected TabScreen(string analyticsCategory, string analyticsAction, string tabName)
        {
            AnalyticsCategory = analyticsCategory;
            AnalyticsAction = analyticsAction;
            TabName = tabName;
        }

        public virtual async Task OnTabInitializingAsync()
        {
        }

        public int Weight { get; set; }

        public bool IsFaulty
        {
            get => _isFaulty;
            set => Set(ref _isFaulty, value);
        }

        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public virtual Task CheckIfFaulty()
        {
            return Task.CompletedTask;
        }

        public virtual Task ActivateAsync(CancellationToken cancellationToken = default)
        {
            return OnActivateAsync(cancellationToken);
        }

        public virtual Task DeactivateAsync(CancellationToken cancellationToken = default)
        {
            return OnDeactivateAsync(true, cancellationToken);
        }
    }
}
