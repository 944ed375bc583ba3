/*
 * Conductor that shows the mobile-apps promo in the side panel whenever its CanShow check passes.
 * The promo is tried on activation, on each user change and on each PromoRefreshMessage. A
 * PromoCloseMessage deactivates and closes whatever item is active. Each successful activation
 * also fires one analytics event.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Promos;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Promos;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelPromoConductorViewModel : Conductor<Screen>.Collection.OneActive,
        IHandle<PromoCloseMessage>,
        IHandle<PromoRefreshMessage>,
        IListenUserChanged
    {
        private readonly MobileAppsPromoViewModel _promoViewModel;
        private readonly IAnalyticsClient _analyticsClient;

        public SidePanelPromoConductorViewModel(IAnalyticsClient analyticsClient, MobileAppsPromoViewModel promoViewModel)
        {
            _analyticsClient = analyticsClient;
            _promoViewModel = promoViewModel;
        }

        public async Task OnUserChangedAsync(User user)
        {
            await ActivatePromo();
        }

        public int OnUserChangedUpdatePriority => 0;

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await ActivatePromo();
        }
        /// <summary>
        /// Passes close as true, so the item is closed rather than only deactivated. ActivatePromo
        /// can activate the same promo instance again later.
        /// </summary>
        public async Task HandleAsync(PromoCloseMessage message, CancellationToken cancellationToken)
        {
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
        }

        public async Task HandleAsync(PromoRefreshMessage message, CancellationToken cancellationToken)
        {
            await ActivatePromo();
        }

        private async Task ActivatePromo()
        {
            // When the promo cannot show, nothing is activated and no analytics event is sent, and
            // an item that is already active stays active.
            if (!_promoViewModel.CanShow())
            {
                return;
            }

            await ActivateItemAsync(_promoViewModel);
            _analyticsClient.TriggerEvent(new AnalyticsParameters(category: "687lur147", action: "469lir559"));
        }
    }
}
