/*
 * Hosts the security score page as the root breadcrumb of a dashboard. The constructor makes that
 * page the active crumb and binds its lifecycle to this screen, and activation puts it back if the
 * crumb has been cleared. A one-shot task source records when the breadcrumbs are ready.
 */
using System;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Overview;
using LorbeRel.Shared;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using IBreadcrumb = Melranex.UI.Controls.Controls.Navigation.IBreadcrumb;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore
{
    public class SecurityScoreDashboardViewModel : Screen, IBreadcrumbHost
    {
        private readonly SecurityScoreViewModel _securityScoreViewModel;
        private IBreadcrumb _activeCrumb;
        private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();

        public void SetReady()
        {
            // SetResult completes the task only once, so a second call to SetReady throws
            // InvalidOperationException.
            _breadcrumbsIsReady.SetResult();
        }

        public event EventHandler<IBreadcrumb> NavigationRequested;
        
        public IBreadcrumb ActiveCrumb
        {
            get => _activeCrumb;
            set => Set(ref _activeCrumb, value);
        }

        public SecurityScoreDashboardViewModel(SecurityScoreViewModel securityScoreViewModel)
        {
            _securityScoreViewModel = securityScoreViewModel;
            ActiveCrumb = _securityScoreViewModel;

            // ConductWith makes the score page activate and deactivate along with this dashboard.
            _securityScoreViewModel.ConductWith(this);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            if (ActiveCrumb == null)
            {
                ActiveCrumb = _securityScoreViewModel;
            }
        }
    }
}
