/*
 * Presents threat protection as a feature in the security score. It reports availability and
 * enabled state, turns the feature on or off, and publishes FeatureScoreChanged after state
 * changes, availability changes and toggles. TurnOn passes three gates before starting the
 * service: the intro was shown, the antivirus warning was resolved, and the user accepted all
 * demands.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class ThreatProtectionSecurityFeature : IThreatProtectionSecurityFeature
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailability;
    private readonly IThreatProtectionInitiator _threatProtectionInitiator;
    private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
    private readonly IAppSettingsManager _settings;
    private readonly IEventFacade _eventFacade;
    private readonly IAntivirusWarningResolver _antivirusWarningResolver;

    public ThreatProtectionSecurityFeature(
        IThreatProtectionAvailabilityCheck threatProtectionAvailability,
        IThreatProtectionInitiator threatProtectionInitiator,
        IThreatProtectionDemandResolver threatProtectionDemandResolver,
        IAppSettingsManager settings,
        IEventFacade eventFacade,
        IAntivirusWarningResolver antivirusWarningResolver)
    {
        _threatProtectionAvailability = threatProtectionAvailability;
        _threatProtectionInitiator = threatProtectionInitiator;
        _threatProtectionDemandResolver = threatProtectionDemandResolver;
        _settings = settings;
        _eventFacade = eventFacade;
        _antivirusWarningResolver = antivirusWarningResolver;
        _eventFacade = eventFacade;
    }

    public int Weight => 3;

    public async Task Handle(ThreatProtectionStateChanged message, CancellationToken token)
    {
        // A state change updates both the score and the UI, awaiting each publish in turn.
        await _eventFacade.Publish(new FeatureScoreChanged(), token);
        await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionStateChangeMessage());
    }

    public Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken token)
    {
        // Publishes with CancellationToken.None, so the incoming token cannot cancel it.
        return _eventFacade.Publish(new FeatureScoreChanged(), CancellationToken.None);
    }

    public async Task<bool> IsAvailable()
    {
        return await _threatProtectionAvailability.IsAvailable(CancellationToken.None);
    }

    public Task<bool> IsEnabled()
    {
        // Reads the initiator's current state synchronously. Only Enabled counts, so any other
        // state reports false.
        return Task.FromResult(_threatProtectionInitiator.State == ThreatProtectionServiceState.Enabled);
    }

    public bool IsThreatProtectionIntroShowed()
    {
        return _settings.Get().ThreatProtectionIntroShowed;
    }

    public async Task<bool> TurnOn()
    {    
        // First use does not enable anything. The threat protection tab is shown, the toggle
        // message is sent, and false is returned; the two UI publishes are not awaited.
        if (!IsThreatProtectionIntroShowed())
        {
            _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionTabMessage());
            _eventFacade.PublishOnUIThreadAsync(new ToggleThreatProtectionMessage());
            return false;
        }
        
        // Each gate returns false and leaves the feature untouched when it fails. The antivirus
        // check runs before the demands check.
        if (!await _antivirusWarningResolver.SuccessfullyResolveAntivirusWarning())
        {
            return false;
        }

        bool userDemands = await _threatProtectionDemandResolver.UserAcceptedAllDemands();
        if (!userDemands)
        {
            return false;
        }

        // want to wait for setting turn on otherwise we will never reach UpdateSecureState task
        // and Turn on feature button will be disabled
        await _threatProtectionInitiator.Start();
        _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        
        // The result is the state after Start completes. A start that leaves the service in any
        // state other than Enabled reports false even though it ran.
        return _threatProtectionInitiator.State == ThreatProtectionServiceState.Enabled;
    }

    public async Task TurnOff()
    {
        await _threatProtectionInitiator.Stop();
        // The score change is published after Stop completes and is not awaited.
        _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }
}
