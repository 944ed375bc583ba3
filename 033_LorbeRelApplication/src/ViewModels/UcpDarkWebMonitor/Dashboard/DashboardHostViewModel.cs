/*
 * Switches a dashboard area between an enabled and a disabled screen according to the dark web
 * monitor manager's current state. Both child screens are tied to this conductor when it
 * initializes. Activation refreshes the manager's state and then shows the matching screen.
 * State-update notifications and user changes run the same choice again through
 * ActivateCurrentStateView, while a change to a user who is not logged in resets the manager
 * instead of switching screens.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard
{
    public class DashboardHostViewModel : Conductor<Screen>.Collection.OneActive,
        IOnUserChange,
        IOnUserStatusChange,
        IUiEventHandler<DarkWebMonitorStateUpdated>
    {
        private readonly EnabledViewModel _enabledViewModel;
        private readonly DisabledViewModel _disabledViewModel;
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;

        public DashboardHostViewModel(
            EnabledViewModel enabledViewModel,
            DisabledViewModel disabledViewModel,
            IDarkWebMonitorManager darkWebMonitorManager)
        {
            _enabledViewModel = enabledViewModel;
            _disabledViewModel = disabledViewModel;
            _darkWebMonitorManager = darkWebMonitorManager;
        }

        public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
        {
            await ActivateCurrentStateView(cancellationToken);
        }

        public async Task OnUserChanged(global::LorbeRel.Core.Models.Authentication.User user, CancellationToken cancellationToken)
        {
            // A changed user is handled exactly like a status change, so both paths share one
            // login check.
            await OnUserStatusChanged(user, cancellationToken);
        }

        public async Task OnUserStatusChanged(global::LorbeRel.Core.Models.Authentication.User user, CancellationToken cancellationToken)
        {
            if (user.IsLoggedIn())
            {
                await ActivateCurrentStateView(cancellationToken);
            }
            else
            {
                // On logout the visible screen stays as it is; only the manager is reset.
                await _darkWebMonitorManager.Reset();
            }
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // ConductWith ties each child's activation and deactivation to this host's, and this
            // is done before the base initialization runs.
            _enabledViewModel.ConductWith(this);
            _disabledViewModel.ConductWith(this);

            return base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // The refresh comes after base activation and before the choice, so
            // ActivateCurrentStateView reads CurrentState once the refresh attempt has finished.
            await _darkWebMonitorManager.TryRefreshState();

            await ActivateCurrentStateView(cancellationToken);
        }

        private async Task ActivateCurrentStateView(CancellationToken cancellationToken)
        {
            // A null EffectiveIsEnabled counts as disabled: null or false shows
            // _disabledViewModel, and only true shows _enabledViewModel.
            await ActivateItemAsync(
                !(_darkWebMonitorManager.CurrentState.EffectiveIsEnabled ?? false)
                    ? _disabledViewModel
                    : _enabledViewModel,
                cancellationToken);
        }
    }
}
