/*
 * Declares an authentication-error store that yields the last error or null and can be cleared.
 */
namespace LorbeRel.Application.UIServices.ErrorsRepository;

public interface IAuthenticationErrorsRepository
{
    AuthenticationError? DequeueLastError();

    void Clear();
}

public enum AuthenticationErrorType
{
    DeepLinkLoginError,
    LoginScreenError,
    LoginError,
    RegisterError
}
