/*
 * Decides whether the user may use the kill switch. A deprecation check comes first, then the user
 * must be logged in and allowed to connect. When a logged-in user is refused, a popup explaining
 * why is published to the UI before false is returned. The popup task is passed to SafeIgnore
 * instead of being awaited, so the caller gets its answer without waiting for the window.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Dialog;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Deprecation;

namespace LorbeRel.Application.Core.Services.KillSwitch
{
    public class KillSwitchCompatibilityService : IKillSwitchCompatibilityService
    {
        private readonly IEventFacade _eventFacade;
        private readonly IConnectionPermissionChecker _connectionPermissionChecker;
        private readonly IThemeManager _themeManager;
        private readonly IAppDeprecationService _appDeprecationService;

        public KillSwitchCompatibilityService(IEventFacade eventFacade, IConnectionPermissionChecker connectionPermissionChecker, IThemeManager themeManager, IAppDeprecationService appDeprecationService)
        {
            _connectionPermissionChecker = connectionPermissionChecker;
            _themeManager = themeManager;
            _eventFacade = eventFacade;
            _appDeprecationService = appDeprecationService;
        }

        public async Task<bool> UserIsAllowedToUse()
        {
            // A deprecated app ends the check here, without showing any of the subscription
            // popups.
            if (await _appDeprecationService.DeprecationCheck())
            {
                return false;
            }
            
            return await CheckIfUserIsAllowedToConnect();
        }

        private async Task<bool> CheckIfUserIsAllowedToConnect()
        {
            // Logged-out users are refused with no popup.
            if (!_connectionPermissionChecker.IsUserLoggedIn())
            {
                return false;
            }

            // Checked before IsUserAllowedToConnect, so a user who never subscribed gets this
            // specific popup rather than the generic not-subscribed one.
            if (_connectionPermissionChecker.IsNeverSubscribedUser())
            {
                _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(new NeverSubscribedUserViewModel(_eventFacade, _themeManager))).SafeIgnore();
                return false;
            }

            if (!await _connectionPermissionChecker.IsUserAllowedToConnect())
            {
                _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(new NotSubscribedUserViewModel(_eventFacade, _themeManager, _connectionPermissionChecker.GetUsersEmail()))).SafeIgnore();
                return false;
            }

            return true;
        }
    }
}
