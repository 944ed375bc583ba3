/*
 * Lists where a check of the user's authentication token was started, implicitly numbered 0 to 4.
 */
namespace LorbeRel.Core.Models.Notifications.Login
{
    public enum ValidateUserAuthenticationTokenSource
    {
        NotificationCenter,
        VpnException,
        ApiException,

        // Members the application's callers use
        ConnectionAuthError,
        Tiles
    }
}
