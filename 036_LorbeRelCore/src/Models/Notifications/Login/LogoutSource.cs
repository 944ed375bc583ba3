/*
 * Sources of a logout; default(LogoutSource) is User, value 0.
 */
namespace LorbeRel.Core.Models.Notifications.Login;
public enum LogoutSource
{
    User,

    InvalidToken,

    NotificationCenter,

    // Members the application's callers use
    LogoutFromServiceMessage,
    LogoutFromUi,
    LogoutReceived,
    MyAccount,
    TokenExpired,
    Ui
}
