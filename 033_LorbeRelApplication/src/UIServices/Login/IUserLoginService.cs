/*
 * Declares a single login attempt that returns one of five outcomes: success, timeout, permanent
 * logout, temporary failure or too many requests.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login;

public interface IUserLoginService
{
    Task<LoginAttemptResult> AttemptUserLogin();
}

public enum LoginAttemptResult
{
    Success,
    TimedOut,
    PermanentlyLoggedOut,
    TemporaryFailure,
    FailedWithTooManyRequests
}
