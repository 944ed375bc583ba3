/*
 * Declares the client contract for the remote account API, covering sign-in, token handling, user
 * and service lookups, IP insight, opt-in data and up-sell invites. Sign-in comes in two forms:
 * one trades a username and a SecureString password for a Result-wrapped token pair, and the other
 * installs tokens the caller already holds. Renewed pairs are announced through the
 * AuthenticationTokenRenewed event. Most calls return Result<T>, while a few return their own
 * result types.
 */
using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.IP.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Core.Models.UpSell;

namespace LorbeRel.Core.Interfaces.Repositories
{
    public interface ILorbeRelApiClient
    {
        IApiServers Servers();

        event EventHandler<AuthenticationTokenRenewedEventArgs> AuthenticationTokenRenewed;

        Task<Result<AuthenticationTokenPair>> Authenticate(string username, SecureString password, CancellationToken cancellationToken);

        void Authenticate(string authenticationToken, string renewalToken);

        Task<PasswordChangeResult> SendPasswordChangeLink(CancellationToken token = default);

        /// <summary>
        /// Fully qualified to pick the Contracts User, since both Users and Users.Contracts are
        /// imported.
        /// </summary>
        Task<Result<Models.Users.Contracts.User>> GetUser(CancellationToken token = default);

        Task<Result<ServicesCredentials>> GetServicesCredentials(CancellationToken token = default);

        Task<Result<System.Collections.Generic.IList<UserService>>> GetUserServices(CancellationToken token = default);

        Task<IpInfo> GetIpInsight(string ip = null, CancellationToken token = default);

        Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default);

        Task<UpSellInviteEmailSendResult> SendUpSellEmailInvite(string email, CancellationToken token = default);
    }
}
