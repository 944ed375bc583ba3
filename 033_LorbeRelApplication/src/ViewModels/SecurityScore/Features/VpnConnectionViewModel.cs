/*
 * Drives the VPN connection card of the security score screen, first in the NetworkSecurity group
 * by its Order of 0. Availability is queried on activation. The enabled state is re-queried from
 * the feature on activation and on every VpnConnectionFeatureStateChanged message. IsBusy is
 * copied from each message. Connect records the click and then asks the feature to connect.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using System;
using LorbeRel.Application.Core.ViewModels.SecurityScore;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class VpnConnectionViewModel : Screen, ISecurityFeatureViewModel, IUiEventHandler<VpnConnectionFeatureStateChanged>
    {
        private readonly IConnectToVPNSecurityFeature _securityFeature;
        private readonly IEventFacade _eventFacade;
        
        private bool _featureIsAvailable;
        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set
            {
                if (_featureIsAvailable == value)
                {
                    return;
                }

                _featureIsAvailable = value;
                NotifyOfPropertyChange(nameof(FeatureIsAvailable));
            }
        }

        private bool _featureIsEnabled;
        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set
            {
                if (_featureIsEnabled == value)
                {
                    return;
                }

                _featureIsEnabled = value;
                NotifyOfPropertyChange(nameof(FeatureIsEnabled));
            }
        }

        /// <summary>
        /// Set only from VpnConnectionFeatureStateChanged messages. It stays false until the first
        /// one arrives, and nothing in this class reads it.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public VpnConnectionViewModel(IConnectToVPNSecurityFeature securityFeature, IEventFacade eventFacade)
        {
            _securityFeature = securityFeature;
            _eventFacade = eventFacade;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            // Awaiting UpdateUI does not wait for the enabled state, because UpdateUI does not
            // await its query.
            await UpdateUI();
        }

        public FeatureGroup Group => FeatureGroup.NetworkSecurity;
        
        public int Order => 0;

        public async Task Handle(VpnConnectionFeatureStateChanged message, CancellationToken cancellationToken)
        {
            // IsBusy is taken from the message, but the enabled state is not; it is fetched from
            // the feature again.
            IsBusy = message.IsBusy;
            await UpdateUI();
        }

        public async Task Connect()
        {
            _eventFacade.Publish(new SecurityScoreConnectToVPNClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Default, "quick_connect", "security_score")).SafeIgnore();

            // Both analytics events are published before the connect call is awaited. The string
            // argument is passed to the feature as is.
            await _securityFeature.Connect("quick_connect_score_matrix");
        }

        /// <summary>
        /// Starts UpdateIsEnabled without awaiting it and returns an already completed task, so
        /// callers continue before FeatureIsEnabled is updated.
        /// </summary>
        private async Task UpdateUI()
        {
            UpdateIsEnabled().SafeIgnore();
            await Task.CompletedTask;
        }

        private async Task UpdateIsEnabled()
        {
            // Calls can overlap when messages arrive quickly. The query that completes last sets
            // the property.
            FeatureIsEnabled = await _securityFeature.IsEnabled();
        }
    }
}
