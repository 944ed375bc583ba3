/*
 * Shows the multifactor authentication status and links to where it can be changed. Activation
 * asks the feature config whether MFA is enabled before anything else. Only when it is enabled
 * does activation raise a shown event and load the status. OnUserChanged reloads the status for a
 * logged-in user, but only if MFA is enabled. ToggleMFA acts only for the Disabled and NoAccess
 * statuses: it raises an event telling which of the two applied, then opens the MFA settings URL
 * in the browser.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.MFA
{
    public class MFAViewModel : Screen, IOnUserChange
    {
        private readonly IBrowser _browser;
        private readonly IMfaInformationProvider _mfaInformationProvider;
        private readonly IMFAUrlProvider _mfaUrlProvider;
        private readonly IMessagingBus _messagingBus;
        private readonly IFeatureConfigFacade _featureConfig;
        private MultifactorAuthenticationStatus _multifactorAuthenticationStatus;
        /// <summary>
        /// OnUserChanged reads this flag, so a user change handled before the first activation sees
        /// the default false and loads nothing.
        /// </summary>
        private bool _mfaEnabled;

        public MFAViewModel(
            IBrowser browser, 
            IMFAUrlProvider mfaUrlProvider,
            IMfaInformationProvider mfaInformationProvider, 
            IMessagingBus messagingBus,
            IFeatureConfigFacade featureConfig)
        {
            _browser = browser;
            _mfaUrlProvider = mfaUrlProvider;
            _mfaInformationProvider = mfaInformationProvider;
            _messagingBus = messagingBus;
            _featureConfig = featureConfig;
        }

        public bool MFAEnabled
        {
            get => _mfaEnabled;
            set => Set(ref _mfaEnabled, value);
        }

        public MultifactorAuthenticationStatus MultifactorAuthenticationStatus
        {
            get => _multifactorAuthenticationStatus;
            private set => Set(ref _multifactorAuthenticationStatus, value);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken = new())
        {
            // The flag is stored before base activation runs and before the status check below, so
            // InitMFAStatus only runs when the feature is on.
            MFAEnabled = await _featureConfig.IsMFAEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);

            if (MFAEnabled)
            {
                await InitMFAStatus();
            }
        }

        public async Task OnUserChanged(User user, CancellationToken token)
        {
            // When MFA is disabled the status stays as it was, even for a logged-in user.
            if (user.IsLoggedIn() && MFAEnabled)
            {
                MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
            }
        }

        public async Task ToggleMFA()
        {
            switch (MultifactorAuthenticationStatus)
            {
                // Disabled and NoAccess share one branch; every other status falls through the
                // switch with no action.
                case MultifactorAuthenticationStatus.Disabled:
                case MultifactorAuthenticationStatus.NoAccess:
                {
                    // The argument is true only for NoAccess, which lets one event type cover both
                    // statuses. The returned task is not awaited.
                    _messagingBus.RaiseEvent(new MfaActionExecutedMessagingBusEvent(MultifactorAuthenticationStatus == MultifactorAuthenticationStatus.NoAccess));

                    // The deep-link URL is awaited first, converted to a string and then opened.
                    await _browser.Open((await _mfaUrlProvider.GetMFAUrl(MFADeepLinkType.Settings)).ToString());
                    break;
                }
            }
        }

        private async Task InitMFAStatus()
        {
            // This shown event is raised on every activation while MFA is enabled, even when no
            // status fetch follows.
            _messagingBus.RaiseEvent(new MFfaShownMessagingBusEvent());

            // The fetch happens only while the status is still Unknown, so a status already loaded
            // by OnUserChanged is reused. Later activations do not fetch it again.
            if (MultifactorAuthenticationStatus == MultifactorAuthenticationStatus.Unknown)
            {
                MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
            }
        }
    }
}
