/*
 * Drives the status panel while the VPN is disconnected, with a debounced quick-connect action and
 * an optional ISP information tooltip. A click starts a 500 ms delayed task, and only when it
 * fires are the connect notifications sent and the quick connect started. The tooltip is enabled
 * on activation from a feature flag. Opening it shows a loading placeholder and asks the provider
 * to refresh; closing it publishes one of three analytics events, chosen by how far the load got.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using UiConnectionClickNotification = LorbeRel.Core.Models.Notifications.UiConnectionClickNotification;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class DisconnectedStatusViewModel : Screen, ITooltippable
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IEventFacade _eventFacade;
        private readonly IMessagingBus _messagingBus;
        private readonly IIspInformationProvider _ispInformationProvider;
        private readonly IFeatureConfigFacade _featureConfigFacade;
        private IspTooltipInformation _tooltipInformation;
        private readonly IDelayedTask _connectWaitTimer;
        private bool _tooltipEnabled;

        public DisconnectedStatusViewModel(
            IUiVpnConnection uiVpnConnection,
            IIspInformationProvider ispInformationProvider,
            IFeatureConfigFacade featureConfigFacade,
            IDelayedTask connectWaitTimer,
            IEventFacade eventFacade,
            IMessagingBus messagingBus)
        {
            _uiVpnConnection = uiVpnConnection;
            _ispInformationProvider = ispInformationProvider;
            _featureConfigFacade = featureConfigFacade;
            _connectWaitTimer = connectWaitTimer;
            _eventFacade = eventFacade;
            _messagingBus = messagingBus;
            // The interval is set once here, so every quick-connect click is delayed by 500 ms.
            _connectWaitTimer.SetInterval(TimeSpan.FromMilliseconds(500));
        }

        public IspTooltipInformation TooltipInformation
        {
            get => _tooltipInformation;
            set => Set(ref _tooltipInformation, value);
        }

        public bool TooltipEnabled
        {
            get => _tooltipEnabled;
            set => Set(ref _tooltipEnabled, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Awaited before base activation, so TooltipEnabled is already set when activation
            // completes.
            TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task QuickConnect()
        {
            // Clicks that arrive while the timer is running are dropped, so two clicks 200 ms
            // apart lead to a single connect.
            if (_connectWaitTimer.Running())
            {
                await Task.CompletedTask;
                return;
            }

            // Schedules QuickConnectAfterDelay instead of connecting at once; the actual connect
            // happens only when the delay elapses.
            _connectWaitTimer.Delay(QuickConnectAfterDelay);
            await Task.CompletedTask;
        }

        public async Task QuickConnectAfterDelay()
        {
            // Runs from the delayed task: both notifications are sent before the quick connect is
            // awaited.
            _messagingBus.RaiseEvent(new UiConnectionClickNotification("929nvif186", "619rxyo309", null));
            _eventFacade.Publish(new UiConnectionClicked("status_bar", "quick_connect")).SafeIgnore();
            await _uiVpnConnection.QuickConnectAsync("sidepanel");
        }
        
        public async Task ToolTipOpening()
        {
            // The placeholder is set before the refresh so the tooltip shows a loading state at
            // once.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }
        
        public void ToolTipClosing()
        {
            // Reports the tooltip outcome by load state: still loading, loaded successfully, or
            // finished without success. Each branch publishes exactly one event tagged with
            // VpnState.Disconnected.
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
