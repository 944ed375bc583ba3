/*
 * Drives a status panel with an activate action that publishes ActivateExpiredSubscriptionClicked,
 * plus an ISP information tooltip enabled from a feature flag when the screen activates. Opening
 * the tooltip sets a loading placeholder and refreshes the ISP data. Closing it publishes an
 * IspInformationTooltipShown event for the load state reached.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class InactiveStatusViewModel : Screen, ITooltippable
    {
        private readonly IIspInformationProvider _ispInformationProvider;
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private bool _tooltipEnabled;
        private IspTooltipInformation _tooltipInformation;
        private readonly IEventFacade _eventFacade;

        public InactiveStatusViewModel(
            IIspInformationProvider ispInformationProvider,
            IFeatureConfigFacade featureConfigFacade,
            IEventFacade eventFacade)
        {
            _ispInformationProvider = ispInformationProvider;
            _featureConfigFacade = featureConfigFacade;
            _eventFacade = eventFacade;
        }

        public bool TooltipEnabled
        {
            get => _tooltipEnabled;
            set => Set(ref _tooltipEnabled, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Awaited before base activation, so TooltipEnabled is set by the time activation
            // completes.
            TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public void Activate()
        {
            // Published without a click location.
            _eventFacade.Publish(new ActivateExpiredSubscriptionClicked(ClickLocation: null));
        }
        
        public IspTooltipInformation TooltipInformation
        {
            get => _tooltipInformation;
            set => Set(ref _tooltipInformation, value);
        }
        
        public async Task ToolTipOpening()
        {
            // Shows the loading placeholder first, then waits for the provider refresh; no other
            // assignment of TooltipInformation happens in this class.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }
        
        public void ToolTipClosing()
        {
            // Three outcomes: load not finished, finished and successful, or finished without
            // success. Each returns after publishing one IspInformationTooltipShown tagged with
            // VpnState.Disconnected, so only one event is sent per closing.
            if (!TooltipInformation.LoadFinished)
            {
                _eventFacade.Publish(new IspInformationTooltipShown("325goq658", VpnState.Disconnected)).SafeIgnore();
                return;
            }
            
            if (TooltipInformation.LoadSuccessful)
            {
                _eventFacade.Publish(new IspInformationTooltipShown("783krxc588", VpnState.Disconnected)).SafeIgnore();
                return;
            }
            
            _eventFacade.Publish(new IspInformationTooltipShown("235wka791", VpnState.Disconnected)).SafeIgnore();
        }
    }
}
