/*
 * Scores whether multifactor authentication is enabled, with availability taken from the feature
 * config. The status lives in _currentMfaStatus. It changes only through the MfaStatusChanged
 * handler or the CurrentMFAStatus setter, never by an on-demand query. The handler stores the new
 * status, informs the UI, and then awaits a score recalculation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Settings;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class MFASecurityFeature : IMFASecurityFeature, IEventHandler<MfaStatusChanged>
{
    private readonly IMfaInformationProvider _mfaInformationProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IBrowser _browser;
    private readonly IMFAUrlProvider _mfaUrlProvider;
    private readonly IFeatureConfigFacade _featureConfig;
    /// <summary>
    /// Holds the enum's default value until a notification or the setter assigns it. Only the
    /// Enabled member makes IsEnabled return true.
    /// </summary>
    private MultifactorAuthenticationStatus _currentMfaStatus;

    public MultifactorAuthenticationStatus CurrentMFAStatus
    {
        get => _currentMfaStatus;
        set => _currentMfaStatus = value;
    }

    public MFASecurityFeature(
        IMfaInformationProvider mfaInformationProvider,
        IEventFacade eventFacade,
        IBrowser browser,
        IMFAUrlProvider mfaUrlProvider,
        IFeatureConfigFacade featureConfig)
    {
        _mfaInformationProvider = mfaInformationProvider;
        _eventFacade = eventFacade;
        _browser = browser;
        _mfaUrlProvider = mfaUrlProvider;
        _featureConfig = featureConfig;
        _eventFacade = eventFacade;
    }

    public int Weight => 1;

    public async Task<bool> IsAvailable()
    {
        return await _featureConfig.IsMFAEnabled();
    }

    public async Task<bool> IsEnabled()
    {
        // The method is marked async but does no awaiting; it compares the cached status and
        // completes immediately.
        return _currentMfaStatus == MultifactorAuthenticationStatus.Enabled;
    }

    public Task AskToRefreshMFAStatus()
    {
        // The provider's task is returned as is; no result is stored here, so _currentMfaStatus is
        // unchanged by this call.
        return _mfaInformationProvider.GetMfaAuthenticationStatus();
    }

    public async Task OpenMFALink(MFADeepLinkType deepLinkType)
    {
        // The URL for the requested deep link type is fetched, converted to a string, and handed
        // to the browser.
        await _browser.Open((await _mfaUrlProvider.GetMFAUrl(deepLinkType)).ToString());
    }

    public async Task Handle(MfaStatusChanged notification, CancellationToken cancellationToken)
    {
        // The status is stored before both publishes, so the recalculation reads it through
        // IsEnabled.
        _currentMfaStatus = notification.MfaStatus;
        await _eventFacade.PublishOnUIThreadAsync(
            new MFAFeatureStateChangedMessage(_currentMfaStatus == MultifactorAuthenticationStatus.Enabled),
            nameof(Handle),
            62);
        await _eventFacade.Publish(new FeatureScoreChanged());
    }
}
