/*
 * Asks the authenticated API client for the multifactor authentication status, publishes the
 * result on the messaging bus and returns it. Both interface spellings share one implementation,
 * and the fallback for a failed call is Disabled.
 */
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Authentication
{
    public class MFAInformationProvider : IMFAInformationProvider, IMfaInformationProvider
    {
        private readonly IAuthenticatedLorbeRelApiClient _authenticatedLorbeRelApiClient;
        private readonly IMessagingBus _messagingBus;

        public MFAInformationProvider(IAuthenticatedLorbeRelApiClient authenticatedLorbeRelApiClient, IMessagingBus messagingBus)
        {
            _authenticatedLorbeRelApiClient = authenticatedLorbeRelApiClient;
            _messagingBus = messagingBus;
        }

        /// <summary>
        /// Satisfies the second interface by delegating, so both entry points raise the same event
        /// and return the same value.
        /// </summary>
        public Task<MultifactorAuthenticationStatus> GetMfaAuthenticationStatus() => GetMFAAuthenticationStatus();

        public async Task<MultifactorAuthenticationStatus> GetMFAAuthenticationStatus()
        {
            try
            {
                // The token cancels after 30 seconds; any exception that follows lands in the
                // catch below.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                {
                    var mfaStatusResult = await _authenticatedLorbeRelApiClient.GetMultifactorAuthenticationStatus(cts.Token);
                    // An unsuccessful result is treated as Disabled rather than surfacing its
                    // error.
                    var multifactorAuthenticationStatus = mfaStatusResult.Success ? mfaStatusResult.Value.Status : MultifactorAuthenticationStatus.Disabled;
                    // Raised for successful and unsuccessful results alike, but not when an
                    // exception occurs.
                    _messagingBus.RaiseEvent(new MFAStatusChangedMessagingBusEvent(multifactorAuthenticationStatus));
                    return multifactorAuthenticationStatus;
                }
            }
            catch
            {
                // Swallows every exception and returns Disabled without raising an event.
                return MultifactorAuthenticationStatus.Disabled;
            }
        }
    }
}
