using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.OAuth.Contracts;
using LorbeRel.Core.Models.UpSell;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using System.Collections.Generic;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Models = LorbeRel.Core.Models;
using MeshnetMap = LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap;

namespace LorbeRel.Infrastructure.Api
{
    /// <summary>
    /// Token-taking contract with the account web service: every call that acts for a user takes
    /// the authentication token as an explicit argument, so this client holds no sign-in state of
    /// its own. Server endpoint selection comes from IApiServers. Failures on most calls come back
    /// inside Result rather than as exceptions; RenewToken, GetIpInsight, ChangePassword and
    /// SendUpSellEmailInvite return bare values, so their failure reporting is left to the
    /// implementation and callers must not assume a Result-style error for them.
    /// </summary>
    public interface IBareLorbeRelApiClient : IApiServers
    {
        /// <summary>
        /// Initiates OAuth authentication using the specified preferred flow and challenge.
        /// </summary>
        /// <param name="preferredFlow">The preferred OAuth flow.</param>
        /// <param name="redirectFlow">The redirect OAuth flow.</param>
        /// <param name="challenge">The challenge data for OAuth authentication.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that returns the result containing the login request.</returns>
        Task<Result<LoginContract>> StartAuthenticateOAuth(string preferredFlow, string redirectFlow, string challenge, CancellationToken cancellationToken);

        /// <summary>
        /// Retrieves an OAuth access token using the specified attempt ID, verifier, and exchange token.
        /// </summary>
        /// <param name="attemptId">The attempt identifier.</param>
        /// <param name="verifier">The verifier for the OAuth authentication.</param>
        /// <param name="exchangeToken">The exchange token for the OAuth authentication.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that returns the result containing the access token.</returns>
        Task<Result<AccessToken>> GetOAuthToken(string attemptId, string verifier, string exchangeToken, CancellationToken cancellationToken);

        /// <summary>
        /// Deletes the specified authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation and returns a result indicating success or failure.</returns>
        Task<Result> DeleteToken(string authenticationToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Logs out the user by the specified authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation and returns a result indicating success or failure.</returns>
        Task<Result> Logout(string authenticationToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates a new access token using the specified username and password.
        /// </summary>
        /// <param name="username">The username for authentication.</param>
        /// <param name="password">The secure string containing the password.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation and returns a result containing the access token.</returns>
        Task<Result<AccessToken>> CreateToken(string username, SecureString password, CancellationToken cancellationToken);

        /// <summary>
        /// Renews an access token using the specified renew token.
        /// </summary>
        /// <param name="renewToken">The token used to renew the access token.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task that represents the asynchronous operation and returns the renewed access token.</returns>
        Task<AccessToken> RenewToken(string renewToken, CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves the services credentials using the specified authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the services credentials.</returns>
        Task<Result<ServicesCredentials>> GetServicesCredentials(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Gets current user.
        /// </summary>
        Task<Result<User>> GetCurrentUser(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Retrieves the opt-in data using the specified authentication token and application user ID.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="appUserId">The application user ID.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the opt-in data.</returns>
        Task<Result<OptIn>> GetOptInData(string authenticationToken, string appUserId, CancellationToken token = default);

        /// <summary>
        /// Retrieves the user services.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the list of user services.
        /// </returns>
        Task<Result<IList<UserService>>> GetUserServices(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Retrieves ip insight using the ip address.
        /// </summary>
        /// <param name="ip">The ip address.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the ip insight.</returns>
        Task<IpInfo> GetIpInsight(string ip = null, CancellationToken token = default);

        /// <summary>
        /// Changes password (send email, where user can reset his password)
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the password change result.
        /// </returns>
        Task<PasswordChangeResult> ChangePassword(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Allow user to send invite with his referral code (send email).
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="email">User's email.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the UpSell email send result.
        /// </returns>
        Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string authenticationToken, string email, CancellationToken token = default);

        /// <summary>
        /// Retrieves the user alerts.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns>
        /// A task that represents the asynchronous operation and returns the result containing the list of user alerts.
        /// </returns>
        Task<Result<IList<UserAlert>>> GetUserAlerts(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Retrieves the trusted pass token using the specified authentication token.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task that returns the result containing the trusted pass token.</returns>
        Task<Result<TrustedPassToken>> GetTrustedPassToken(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Gets the user's multifactor authentication status.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The user's multifactor authentication status.</returns>
        Task<Result<MultifactorAuthenticationStatusResult>> GetMultifactorAuthenticationStatus(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Gets the referA friend url.
        /// </summary>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>The referA friend url.</returns>
        Task<Result<ReferAFriendUrl>> GetReferAFriendLink(string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Register the machine via Core Api.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="deviceInfo">Device info.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>User identifier and hostname information struct for the registered machine.</returns>
        Task<Result<MeshnetMachineInfo>> RegisterMachine(
            string authenticationToken,
            MeshnetDeviceInfo deviceInfo,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Updates the machine via Core Api.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="userIdentifier">The user identifier.</param>
        /// <param name="endpoint">Available endpoints from the device to reach it (e.g. public_ip:port).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Device info.</returns>
        Task<Result<MeshnetDeviceInfo>> UpdateMachine(
            string authenticationToken,
            string userIdentifier,
            string[] endpoint,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes the machine via Core Api.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="userIdentifier">User id of the related peer.</param>
        /// <param name="peerIdentifier">Peer's machine identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Operation result.</returns>
        Task<Result> DeleteMachine(
            string authenticationToken,
            string userIdentifier,
            string peerIdentifier,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes the local machine via Core Api.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="peerIdentifier">Peer's machine identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Operation result.</returns>
        Task<Result> DeleteLocalMachine(
            string authenticationToken,
            string peerIdentifier,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteDeviceInfo">Invitation sender's data.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<Result> InviteDevice(string authenticationToken, string userIdentifier, MeshnetInviteDeviceInfo inviteDeviceInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Accepts device invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteToken">Invitation token.</param>
        /// <param name="acceptInviteInfo">Invitation receiver's info.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<Result> AcceptInvite(string authenticationToken, string userIdentifier, string inviteToken, MeshnetAcceptInviteInfo acceptInviteInfo, CancellationToken cancellationToken = default);

        /// <summary>
        /// Cancels invitation via Core Api (user identity is determined by access token). Doesn't mute an error if it has happened.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="userIdentifier">Local user identifier.</param>
        /// <param name="inviteToken">Invitation token.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        Task<Result> CancelInvite(string authenticationToken, string userIdentifier, string inviteToken, CancellationToken cancellationToken = default);
        /// <summary>
        /// The remaining meshnet calls follow the same shape as CancelInvite: the token identifies
        /// the caller, and userIdentifier is the local user identifier. RejectInvite takes the
        /// invitation token, in the same way as AcceptInvite and CancelInvite.
        /// </summary>
        Task<Result> RejectInvite(string authenticationToken, string userIdentifier, string inviteToken, CancellationToken cancellationToken = default);
        /// <summary>
        /// Incoming-connection and traffic-routing permissions are set one peer at a time. Each
        /// setting has a separate Allow and Block call instead of one call with a flag, so
        /// switching a peer's state means calling the opposite method.
        /// </summary>
        Task<Result> AllowIncomingConnection(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default);
        Task<Result> BlockIncomingConnection(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default);
        Task<Result> AllowTrafficRouting(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default);
        Task<Result> BlockTrafficRouting(string authenticationToken, string userIdentifier, string peerIdentifier, CancellationToken cancellationToken = default);
        /// <summary>
        /// GetPeers returns the meshnet map seen by the local user identifier. The two invite
        /// queries return arrays of invitation maps, one for received invitations and one for sent
        /// ones.
        /// </summary>
        Task<Result<MeshnetMap>> GetPeers(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default);
        Task<Result<MeshnetInvitationMap[]>> GetReceivedInvites(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default);
        Task<Result<MeshnetInvitationMap[]>> GetSentInvites(string authenticationToken, string userIdentifier, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets Breach Scanner subscription.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Breach scanner subscription state.</returns>
        Task<Result<BreachScannerSubscriptions[]>> GetBreachScannerSubscription(
            string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Creates Breach Scanner subscription.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="isEnabled">Is subscription enabled.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Created Breach scanner subscription.</returns>
        Task<Result<BreachScannerSubscriptions>> CreateBreachScannerSubscription(
            string authenticationToken,
            bool isEnabled,
            CancellationToken token = default);

        /// <summary>
        /// Change Breach Scanner subscription.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="iD">Id of the subscription.</param>
        /// <param name="enabled">Should subscription be active.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Changed Breach scanner subscription state.</returns>
        Task<Result<BreachScannerSubscriptions>> UpdateBreachScannerSubscription(
            string authenticationToken,
            string iD,
            bool enabled,
            CancellationToken token = default);

        /// <summary>
        /// Gets Breach Scanner breaches.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Breaches that exists in Breach scanner.</returns>
        Task<Result<BreachScannerBreaches[]>> GetBreachScannerBreaches(
            string authenticationToken, CancellationToken token = default);

        /// <summary>
        /// Confirms that user has been notified about breach update.
        /// </summary>
        /// <param name="authenticationToken">Valid authentication token.</param>
        /// <param name="sourceID">Confirm breachID.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Server response. Result shows that update was OK or Fail.</returns>
        Task<Result> AcknowledgeBreach(string authenticationToken, string sourceID, CancellationToken token = default);
    }
}
