/*
 * Backs the status view shown while no user is signed in: login and signup commands plus an ISP
 * information tooltip. Activation reads a feature flag that decides whether the tooltip is
 * enabled. Opening the tooltip shows a loading placeholder and asks the provider to refresh ISP
 * data. Closing it raises a messaging-bus event whose identifier reflects how far that load got,
 * always tagged with the disconnected VPN state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Vpn;
using ITooltippable = LorbeRel.Application.Core.ViewModels.Status.ITooltippable;
using IspTooltipInformation = LorbeRel.Application.Core.ViewModels.Status.Models.IspTooltipInformation;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class UnauthenticatedStatusViewModel : Screen, ITooltippable
    {
        private readonly IMessagingBus _messagingBus;
        private readonly IIspInformationProvider _ispInformationProvider;
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private IspTooltipInformation _tooltipInformation;
        private bool _tooltipEnabled;
        private readonly IEventFacade _eventFacade;

        public bool TooltipEnabled
        {
            get => _tooltipEnabled;
            set => Set(ref _tooltipEnabled, value);
        }

        public UnauthenticatedStatusViewModel(IEventFacade eventFacade,
                                              IIspInformationProvider ispInformationProvider,
                                              IMessagingBus messagingBus,
                                              IFeatureConfigFacade featureConfigFacade)
        {
            _eventFacade = eventFacade;
            _ispInformationProvider = ispInformationProvider;
            _messagingBus = messagingBus;
            _featureConfigFacade = featureConfigFacade;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The flag is awaited before the base activation runs, so TooltipEnabled already holds
            // its value when that call starts.
            TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public void Login()
        {
            // The publish task is not awaited, so Login can return before the message is handled;
            // Signup does the same but publishes on a background thread.
            _eventFacade.PublishOnUIThreadAsync(new ShowLoginScreenMessage());
        }

        public void Signup()
        {
            _eventFacade.PublishOnBackgroundThreadAsync(new ShowSignUpFlowMessage());
        }

        public IspTooltipInformation TooltipInformation
        {
            get => _tooltipInformation;
            set => Set(ref _tooltipInformation, value);
        }

        public async Task ToolTipOpening()
        {
            // The placeholder is assigned before the refresh is awaited, so the view has something
            // to show while the update is pending.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }

        public void ToolTipClosing()
        {
            // Assumes TooltipInformation is non-null, as ToolTipOpening sets it. Each of the three
            // outcomes sends its own identifier: load unfinished, load finished and successful, or
            // load finished but failed.
            if (!TooltipInformation.LoadFinished)
            {
                _messagingBus.RaiseEvent(new IspInformationTooltipMessagingBusEvent("325goq658", VpnState.Disconnected));
            }
            else if (TooltipInformation.LoadSuccessful)
            {
                _messagingBus.RaiseEvent(new IspInformationTooltipMessagingBusEvent("783krxc588", VpnState.Disconnected));
            }
            else
            {
                _messagingBus.RaiseEvent(new IspInformationTooltipMessagingBusEvent("235wka791", VpnState.Disconnected));
            }
        }
    }
}
