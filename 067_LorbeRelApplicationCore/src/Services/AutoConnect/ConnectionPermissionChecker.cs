/*
 * Answers questions about the current user by calling CurrentUser.User() again on every call.
 * Whether the user may connect also depends on the app deprecation check.
 */
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Models.Users;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.AutoConnect
{
    public class ConnectionPermissionChecker : IConnectionPermissionChecker
    {
        private readonly CurrentUser _currentUser;
        private readonly IAppDeprecationService _appDeprecationService;

        public ConnectionPermissionChecker(CurrentUser currentUser, IAppDeprecationService appDeprecationService)
        {
            _currentUser = currentUser;
            _appDeprecationService = appDeprecationService;
        }

        public bool IsUserLoggedIn()
        {
            return _currentUser.User().IsLoggedIn();
        }

        /// <summary>
        /// Connecting is allowed only with an active VPN subscription and when DeprecationCheck
        /// returns false. For users without an active subscription, the deprecation check is never
        /// run.
        /// </summary>
        public async Task<bool> IsUserAllowedToConnect()
        {
            var isValidUser = _currentUser.User().IsVpnSubscriptionActive();
            if (isValidUser)
            {
                isValidUser = !await _appDeprecationService.DeprecationCheck();
            }
            return isValidUser;
        }

        public string GetUsersEmail()
        {
            return _currentUser.User().Email;
        }

        public bool IsNeverSubscribedUser()
        {
            return _currentUser.User().IsNotYetActivatedVpnSubscription();
        }
    }
}
