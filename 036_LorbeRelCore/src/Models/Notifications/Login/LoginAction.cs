/*
 * Kinds of sign-in or sign-up action; default(LoginAction) is Unknown (0), not None or Unset,
 * which have their own values.
 */
namespace LorbeRel.Core.Models.Notifications.Login;
public enum LoginAction
{
    Unknown,

    Signup,

    Login,

    // Members the application's callers use
    AUTHORIZE_ALREADY_AUTHORIZED,
    AUTHORIZE_EXISTING_OWNER,
    CheckEmail,
    DeepLinkBasedLogin,
    DeepLinkBasedRegister,
    LoginExistingAccount,
    LoginNewAccount,
    None,
    Reauthenticate,
    SignIn,
    SocialAuth,
    Unset
}
