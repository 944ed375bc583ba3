/*
 * Exposes web protection to the security score as one feature and lets the score turn it on or
 * off. Availability comes from the threat protection availability check, and enabled state from
 * whether the web protection manager is started. Web protection state changes and availability
 * changes both publish FeatureScoreChanged. State changes also forward the new state to the UI
 * thread as WebProtectionStateHaveChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.Services.SecurityScore
{
    /// <summary>Web protection security feature</summary>
    public class WebProtectionSecurityFeature : IWebProtectionSecurityFeature,
        IEventHandler<WebProtectionStateChanged>,
        IEventHandler<ThreatProtectionAvailabilityChanged>
    {
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailability;
        private readonly IWebProtectionManager _webProtectionManager;
        private readonly IEventFacade _eventFacade;

        public WebProtectionSecurityFeature(IThreatProtectionAvailabilityCheck threatProtectionAvailability,
            IWebProtectionManager webProtectionManager, IEventFacade eventFacade)
        {
            _threatProtectionAvailability = threatProtectionAvailability;
            _webProtectionManager = webProtectionManager;
            _eventFacade = eventFacade;
        }

        public int Weight { get; } = 3;

        public async Task Handle(WebProtectionStateChanged message, CancellationToken token)
        {
            // Updating and both paused states are dropped here, so neither a score event nor a UI
            // event is published for them.
            if (message.State is ThreatProtectionFeatureState.Updating or ThreatProtectionFeatureState.Paused or ThreatProtectionFeatureState.ManuallyPaused)
            {
                return;
            }
            // The score event is awaited before the UI event is sent.
            await _eventFacade.Publish(new FeatureScoreChanged(), token);
            await _eventFacade.PublishOnUIThreadAsync(new WebProtectionStateHaveChanged()
            {
                State = message.State
            });
        }

        public Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken token)
        {
            return _eventFacade.Publish(new FeatureScoreChanged());
        }

        public async Task<bool> IsAvailable()
        {
            return await _threatProtectionAvailability.IsAvailable();
        }

        public async Task<bool> IsEnabled()
        {
            return await _webProtectionManager.IsStarted();
        }

        public async Task<bool> TurnOn()
        {
            await _webProtectionManager.Start(true, ThreatProtectionFeatureCallerOrigin.SecurityScore, false);
            // Publishing is not awaited, so the state check below does not wait for score
            // listeners.
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
            // Returns the manager's started state as read after Start completes, not an assumed
            // true, so a start that left protection stopped reports false.
            return await IsEnabled();
        }

        public async Task TurnOff()
        {
            await _webProtectionManager.Stop(ThreatProtectionFeatureCallerOrigin.SecurityScore, false, false);
            // Unlike TurnOn, nothing is returned, so callers must query IsEnabled to learn whether
            // protection actually stopped.
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }
    }
}
