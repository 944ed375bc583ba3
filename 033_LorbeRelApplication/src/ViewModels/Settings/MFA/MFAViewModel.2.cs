/*
 * Holds the MFA settings state: whether the MFA feature is on for this user and their current MFA
 * status. It also provides a toggle that opens the MFA settings page in the browser. The status is
 * loaded on activation (only while still Unknown), on user changes while logged in, and on
 * MfaStatusUpdated messages, each time only when the feature flag is on. ToggleMFA never changes
 * the status itself; it reports the click and opens the page, leaving later updates to arrive
 * through those paths.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.MFA;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Profile;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.ViewModels.Settings.MFA
{
    public class MFAViewModel
        : Screen,
            IOnUserChange,
            IAppEvent,
            IEventHandler<MfaStatusUpdated>
    {
        private readonly IBrowser _browser;
        private readonly IMfaInformationProvider _mfaInformationProvider;
        private readonly IMfaUrlProvider _mfaUrlProvider;
        private readonly IMessagingBus _messagingBus;
        private readonly IFeatureConfigFacade _featureConfig;
        private readonly IEventFacade _eventFacade;
        private bool _mfaEnabled;
        private MultifactorAuthenticationStatus _multifactorAuthenticationStatus;

        public MFAViewModel(
            IBrowser browser,
            IMfaUrlProvider mfaUrlProvider,
            IMfaInformationProvider mfaInformationProvider,
            IMessagingBus messagingBus,
            IFeatureConfigFacade featureConfig,
            IEventFacade eventFacade)
        {
            _browser = browser;
            _mfaUrlProvider = mfaUrlProvider;
            _mfaInformationProvider = mfaInformationProvider;
            _messagingBus = messagingBus;
            _featureConfig = featureConfig;
            _eventFacade = eventFacade;
        }

        public bool MFAEnabled
        {
            get => _mfaEnabled;
            set
            {
                if (_mfaEnabled == value)
                {
                    return;
                }

                _mfaEnabled = value;
                NotifyOfPropertyChange(nameof(MFAEnabled));
            }
        }

        public MultifactorAuthenticationStatus MultifactorAuthenticationStatus
        {
            get => _multifactorAuthenticationStatus;
            set
            {
                if (_multifactorAuthenticationStatus == value)
                {
                    return;
                }

                _multifactorAuthenticationStatus = value;
                NotifyOfPropertyChange(nameof(MultifactorAuthenticationStatus));
            }
        }

        /// <summary>
        /// The flag is read before base activation, and the status is fetched afterwards only if
        /// the feature is on.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken = default)
        {
            MFAEnabled = await _featureConfig.IsMFAEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);

            if (MFAEnabled)
            {
                await InitMFAStatus();
            }
        }

        /// <summary>
        /// When the user is logged in, the flag is re-read and the status is fetched only if it is
        /// on. If the flag turns off, the last status stays as it was.
        /// </summary>
        public async Task OnUserChanged(User? user, CancellationToken token)
        {
            // when user logged out, on client level we do not have a state different from app is closed (more context in threads),
            // in such case we don't want to show "off" state if it was previously enabled, so don't update then
            if (user.IsLoggedIn())
            {
                MFAEnabled = await _featureConfig.IsMFAEnabled(token);

                if (MFAEnabled)
                {
                    MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
                }
            }
        }

        /// <summary>
        /// The click event is published fire-and-forget before any check, so it is reported even
        /// when nothing opens. Only Enabled or Disabled opens the browser; any other status, such
        /// as Unknown, does nothing more.
        /// </summary>
        public async Task ToggleMFA()
        {
            _eventFacade.Publish(new MFAToggleClicked()).SafeIgnore();

            MultifactorAuthenticationStatus status = MultifactorAuthenticationStatus;

            if (status is MultifactorAuthenticationStatus.Enabled or MultifactorAuthenticationStatus.Disabled)
            {
                // Asks for the link meant for the settings entry point.
                var url = await _mfaUrlProvider.GetMfaUrl(MFADeepLinkType.Settings);

                if (url == null)
                {
                    // no url could be retrieved, so the browser should not open
                    return;
                }

                await _browser.Open(url.ToString());
            }
        }

        /// <summary>
        /// Fetches only while the status is still Unknown, so activating again does not refetch a
        /// known status.
        /// </summary>
        private async Task InitMFAStatus()
        {
            if (MultifactorAuthenticationStatus == MultifactorAuthenticationStatus.Unknown)
            {
                MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
            }
        }

        public async Task Handle(MfaStatusUpdated message, CancellationToken cancellationToken)
        {
            // This check is needed for if the user is on a plan that does not include mfa
            if (MFAEnabled)
            {
                MultifactorAuthenticationStatus = await _mfaInformationProvider.GetMfaAuthenticationStatus();
            }
        }
    }
}
