/*
 * Maintains the analytics flag that records whether multifactor authentication is enabled.
 * Initialization, a finished MFA flow and a successful login each query the MFA information
 * provider and store true only for the Enabled status. Logout unsets the flag instead of setting
 * it to false, so the context holds no value until the next query.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.Notifications.Settings;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers
{
    public class MFAEnabledContextInitializer :
        IAnalyticsContextInitializer,
        IHandleMessage<MFAFinishedMessagingBusEvent>,
        IHandleMessage<LoginSuccessNotification>,
        IHandleMessage<LogoutNotification>
    {
        private readonly IBridaLiaContext _appContext;
        private readonly IMFAInformationProvider _mfaInformationProvider;

        public MFAEnabledContextInitializer(IBridaLiaContext appContext, IMFAInformationProvider mfaInformationProvider)
        {
            _appContext = appContext;
            _mfaInformationProvider = mfaInformationProvider;
        }

        public async Task Initialize()
        {
            await SetContext();
        }

        public async Task Handle(MFAFinishedMessagingBusEvent message)
        {
            await SetContext();
        }

        public async Task Handle(LoginSuccessNotification message)
        {
            await SetContext();
        }

        public Task Handle(LogoutNotification message)
        {
            return Reset();
        }

        private async Task SetContext()
        {
            var mfaStatus = await _mfaInformationProvider.GetMFAAuthenticationStatus();
            // Any status other than Enabled is recorded as false.
            _appContext.UserPreferencesMfaEnabled(mfaStatus == MultifactorAuthenticationStatus.Enabled);
        }

        /// <summary>
        /// The work is synchronous but is wrapped in a completed task, so logout handling fits the
        /// asynchronous handler signature.
        /// </summary>
        private Task Reset()
        {
            _appContext.UnsetUserPreferencesMfaEnabled();
            return Task.CompletedTask;
        }
    }
}
