/*
 * Scores multi-factor authentication from a status cached in this object. The cache starts at the
 * enum's default value and changes only through the CurrentMFAStatus setter or an MfaStatusChanged
 * event. AskToRefreshMFAStatus calls the information provider but uses no result, so a new value
 * reaches this object only through the event handler. That handler updates the cache, tells the UI
 * whether MFA is on and triggers a score recalculation. OpenMFALink asks the URL provider for the
 * address matching the deep-link type and opens it in the browser.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Application.Services.Mfa;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class MFASecurityFeature : IMFASecurityFeature, BrareVan.Communication.InProcess.IEventHandler<MfaStatusChanged>
    {
        private readonly IMfaInformationProvider _mfaInformationProvider;
        private readonly IEventFacade _eventFacade;
        private readonly IBrowser _browser;
        private readonly IMfaUrlProvider _mfaUrlProvider;
        private readonly IFeatureConfigFacade _featureConfig;
        
        private MultifactorAuthenticationStatus _currentMfaStatus;
        
        public MultifactorAuthenticationStatus CurrentMFAStatus
        {
            get => _currentMfaStatus;
            set => _currentMfaStatus = value;
        }

        public MFASecurityFeature(IMfaInformationProvider mfaInformationProvider, IEventFacade eventFacade,
            IBrowser browser, IMfaUrlProvider mfaUrlProvider, IFeatureConfigFacade featureConfig)
        {
            _mfaInformationProvider = mfaInformationProvider;
            _eventFacade = eventFacade;
            _browser = browser;
            _mfaUrlProvider = mfaUrlProvider;
            _featureConfig = featureConfig;

            _eventFacade = eventFacade;
        }

        public int Weight => 2;

        public async Task<bool> IsAvailable()
        {
            return await _featureConfig.IsMFAEnabled();
        }

        public async Task<bool> IsEnabled()
        {
            // Only On counts: any other status, including the default held before the first event,
            // scores as disabled.
            return _currentMfaStatus == MultifactorAuthenticationStatus.On;
        }

        public Task AskToRefreshMFAStatus()
        {
            return _mfaInformationProvider.GetMfaAuthenticationStatus();
        }

        public async Task OpenMFALink(MFADeepLinkType deepLinkType)
        {
            await _browser.Open((await _mfaUrlProvider.GetMfaUrl(deepLinkType)).ToString());
        }

        public async Task Handle(MfaStatusChanged notification, CancellationToken cancellationToken)
        {
            // The notification's status is cast to this enum by number, so the two enums' numeric
            // values must line up.
            _currentMfaStatus = (MultifactorAuthenticationStatus)notification.MfaStatus;

            // The UI is told the new on/off state before the score recalculation is triggered.
            await _eventFacade.PublishOnUIThreadAsync(
                new MFAFeatureStateChanged(_currentMfaStatus == MultifactorAuthenticationStatus.On));
            await _eventFacade.Publish(new FeatureScoreChanged());
        }
    }
}
