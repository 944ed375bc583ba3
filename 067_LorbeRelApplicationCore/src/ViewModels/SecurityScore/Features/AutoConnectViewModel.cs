/*
 * Drives the auto-connect row on the security score page. Activation reads the enabled, available
 * and blocked state from the auto-connect security feature. After that,
 * AutoConnectFeatureChangedMessage keeps the enabled and blocked flags in step. ToggleFeature
 * records analytics and asks the feature for the opposite of the current FeatureIsEnabled, but it
 * never sets that flag itself. The displayed state therefore changes only when a change message
 * arrives or the screen is activated again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Features
{
    public class AutoConnectViewModel : Screen, ISecurityFeatureViewModel, IHandle<AutoConnectFeatureChangedMessage>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IAutoConnectSecurityFeature _securityFeature;
        private readonly IBridaLiaAnalytics _analytics;
        private bool _featureIsEnabled;
        private bool _featureIsAvailable;
        private bool _featureIsBlocked;

        public AutoConnectViewModel(IEventFacade eventFacade, IAutoConnectSecurityFeature securityFeature, IBridaLiaAnalytics analytics)
        {
            _eventFacade = eventFacade;
            _securityFeature = securityFeature;
            _analytics = analytics;
        }

        /// <summary>
        /// Group and Order place this row: SecurityScoreViewModel lists it under network security,
        /// and Order 1 puts it ahead of the kill switch's Order 2.
        /// </summary>
        public FeatureGroup Group => FeatureGroup.NetworkSecurity;
        public int Order => 1;

        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set => Set(ref _featureIsAvailable, value);
        }

        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set => Set(ref _featureIsEnabled, value);
        }

        public bool FeatureIsBlocked
        {
            get => _featureIsBlocked;
            set => Set(ref _featureIsBlocked, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The three queries run one after another, each awaited, so the properties are set in
            // this order and a query that throws leaves the later properties at their previous
            // values.
            FeatureIsEnabled = await _securityFeature.IsEnabled();
            FeatureIsAvailable = await _securityFeature.IsAvailable();
            FeatureIsBlocked = await _securityFeature.IsBlocked();
        }

        public async Task ToggleFeature()
        {
            // The request is the inverse of the displayed state: false asks to turn the feature
            // on, true asks to turn it off.
            if (!FeatureIsEnabled)
            {
                _analytics.SliderClicked("security_score", "auto_connect", "on");
                await _securityFeature.ToggleFeatureStatus(true);
            }
            else
            {
                _analytics.SliderClicked("security_score", "auto_connect", "off");
                await _securityFeature.ToggleFeatureStatus(false);
            }
        }

        public void MoreOptions()
        {
            _analytics.ButtonClicked("security_score", "more_options_auto_connect");
            // Opens settings at the quick auto-connect entry; the publish is not awaited, so
            // MoreOptions returns without waiting for it to complete.
            _eventFacade.PublishOnUIThreadAsync(new OpenSettingsMessage(SettingType.ConnectAutomaticallyOnStartupQuick, string.Empty));
        }

        /// <summary>
        /// Takes enabled and blocked straight from the message without querying the feature;
        /// availability keeps the value read on activation.
        /// </summary>
        public async Task HandleAsync(AutoConnectFeatureChangedMessage message, CancellationToken cancellationToken)
        {
            FeatureIsEnabled = message.Enabled;
            FeatureIsBlocked = message.Blocked;
            await Task.CompletedTask;
        }
    }
}
