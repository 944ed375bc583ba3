using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Models = LorbeRel.Core.Models;
using User = LorbeRel.Core.Models.Authentication.User;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Infrastructure.Authentication
{
    /// <summary>
    /// Signed-in counterpart of IBareLorbeRelApiClient. It mirrors most of the same calls without
    /// the authentication token parameter, so the implementation must supply the current token
    /// itself. Callers of this interface never pass a token, which keeps token lifetime and renewal
    /// out of their hands.
    /// </summary>
    public interface IAuthenticatedLorbeRelApiClient
    {
        /// <summary>
        /// Authenticates the user using the specified username and password.
        /// Depracated: Use LoginRequest instead.
        /// </summary>
        /// <param name="userName">The username for authentication.</param>
        /// <param name="password">The secure string containing the password.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns a boolean result indicating whether the authentication was successful.</returns>
        [Obsolete]
        Task<bool> Authenticate(string userName, SecureString password, CancellationToken token = default);

        /// <summary>
        /// Processes login request using the preferred and redirect OAuth flows.
        /// </summary>
        /// <param name="preferredFlow">The preferred OAuth flow.</param>
        /// <param name="redirectFlow">The redirect OAuth flow.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>A task that returns the result containing the current login.</returns>
        Task<LoginResult> LoginRequest(string preferredFlow, string redirectFlow, CancellationToken ct = default);

        /// <summary>
        /// Unauthenticates the user.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Flag that describes if server side logout is done.</returns>
        Task<string> UnAuthenticate(CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves the services credentials for the authenticated user.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the services credentials.</returns>
        Task<Result<ServicesCredentials>> GetServicesCredentials(CancellationToken token = default);

        /// <summary>
        /// Gets current user.
        /// </summary>
        Task<Result<User>> GetCurrentUser(CancellationToken token = default);

        /// <summary>
        /// Retrieves the opt-in data for the authenticated user.
        /// </summary>
        /// <param name="appUserId">The application user ID.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the opt-in data.</returns>
        Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default);

        /// <summary>
        /// Retrieves the user services.
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation and returns the result containing the list of user services.</returns>
        Task<Result<IList<UserService>>> GetUserServices(CancellationToken token = default);

        /// <summary>
        /// Changes password (send email, where user can reset his password)
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the password change result.
        /// </returns>
        Task<PasswordChangeResult> ChangePassword(CancellationToken token = default);

        /// <summary>
        /// Allow user to send invite with his referral code (send email).
        /// </summary>
        /// <param name="email">User's email.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the UpSell email send result.
        /// </returns>
        Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string email, CancellationToken token = default);

        /// <summary>
        /// Retrieves the user alerts.
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the list of user alerts.
        /// </returns>
        Task<Result<IList<UserAlert>>> GetUserAlerts(CancellationToken token = default);

        /// <summary>
        /// Retrieves the trusted pass token using the specified authentication token.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the trusted pass token.</returns>
        Task<Result<TrustedPassToken>> GetTrustedPassToken(CancellationToken token = default);

        /// <summary>
        /// Gets the user's multifactor authentication status.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The user's multifactor authentication status.</returns>
        Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(CancellationToken token = default);

        /// <summary>
        /// Gets the referA friend url.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The referA friend url.</returns>
        Task<Result<ReferAFriendUrl>> GetReferAFriendLink(CancellationToken token = default);

        /// <summary>
        /// Register the machine via Core Api.
        /// </summary>
        /// <param name="deviceInfo">Device info.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>User identifier and hostname information struct for the registered machine.</returns>
        Task<Result<MeshnetMachineInfo>> RegisterMachine(MeshnetDeviceInfo deviceInfo, CancellationToken token = default);

        /// <summary>
        /// Updates the machine via Core Api.
        /// </summary>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="endpoint">Available endpoints from the device to reach it (e.g. public_ip:port).</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Device info.</returns>
        Task<Result<MeshnetDeviceInfo>> UpdateMachine(string userIdentifier, string[] endpoint, CancellationToken token = default);

        /// <summary>
        /// Deletes the machine via Core Api.
        /// </summary>
        /// <param name="userIdentifier">User id of the related peer.</param>
        /// <param name="peerIdentifier">Peer's machine identifier.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Operation result.</returns>
        Task<Result> DeleteMachine(string userIdentifier, string peerIdentifier, CancellationToken token = default);

        /// <summary>
        /// Deletes the local machine via Core Api.
        /// </summary>
        /// <param name="peerIdentifier">Peer's machine identifier.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Operation result.</returns>
        Task<Result> DeleteLocalMachine(string peerIdentifier, CancellationToken token = default);

        /// <summary>
        /// Sends invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteDeviceInfo">Invitation sender's data.</param>
        /// <param name="token">The cancellation token.</param>
        Task<Result> InviteDevice(string userIdentifier, MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken token = default);

        /// <summary>
        /// Accepts device invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteToken">Invitation token.</param>
        /// <param name="acceptInviteInfo">Invitation receiver's info.</param>
        /// <param name="token">The cancellation token.</param>
        Task<Result> AcceptInvite(string userIdentifier, string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken token = default);

        /// <summary>
        /// Cancels invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteToken">Invitation token.</param>
        /// <param name="token">The cancellation token.</param>
        Task<Result> CancelInvite(string userIdentifier, string inviteToken, CancellationToken token = default);
        /// <summary>
        /// Per-peer and invitation meshnet calls, matching the ones on the bare client with the
        /// token dropped. Note that GetSentInvites comes before GetReceivedInvites here, the
        /// reverse of the bare client, so match them by name rather than by position.
        /// </summary>
        Task<Result> RejectInvite(string userIdentifier, string inviteToken, CancellationToken token = default);
        Task<Result> AllowIncomingConnection(string userIdentifier, string peerIdentifier, CancellationToken token = default);
        Task<Result> BlockIncomingConnection(string userIdentifier, string peerIdentifier, CancellationToken token = default);
        Task<Result> AllowTrafficRouting(string userIdentifier, string peerIdentifier, CancellationToken token = default);
        Task<Result> BlockTrafficRouting(string userIdentifier, string peerIdentifier, CancellationToken token = default);
        Task<Result<MeshnetMap>> GetPeers(string userIdentifier, CancellationToken token = default);
        Task<Result<MeshnetInvitationMap[]>> GetSentInvites(string userIdentifier, CancellationToken token = default);
        Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(string userIdentifier, CancellationToken token = default);

        /// <summary>
        /// Gets Breach Scanner subscription.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Breach scanner subscription state.</returns>
        Task<Result<BreachScannerSubscriptions[]>> GetBreachScannerSubscription(CancellationToken token = default);

        /// <summary>
        /// Creates Breach Scanner subscription.
        /// </summary>
        /// <param name="isEnabled">Is subscription enabled.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Created Breach scanner subscription.</returns>
        Task<Result<BreachScannerSubscriptions>> CreateBreachScannerSubscription(bool isEnabled, CancellationToken token = default);

        /// <summary>
        /// Change Breach Scanner subscription.
        /// </summary>
        /// <param name="id">Id of the subscription.</param>
        /// <param name="enabled">Should subscription be active.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Changed Breach scanner subscription state.</returns>
        Task<Result<BreachScannerSubscriptions>> UpdateBreachScannerSubscription(string id, bool enabled, CancellationToken token = default);

        /// <summary>
        /// Gets Breach Scanner breaches.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Breaches that exists in Breach scanner.</returns>
        Task<Result<BreachScannerBreaches[]>> GetBreachScannerBreaches(CancellationToken token = default);

        /// <summary>
        /// Confirms that user has been notified about breach update.
        /// </summary>
        /// <param name="sourceID">Confirm breachID.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Server response. Result shows that update was OK or Fail.</returns>
        Task<Result> AcknowledgeBreach(string sourceID, CancellationToken token = default);
    }
}
