/*
 * Async contract for starting login or registration, reading the current user, and signing out,
 * which returns a string.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.Authentication
{
    public interface IAuthenticator
    {
        Task<LoginResult> LoginInitiated();
        Task<LoginResult> RegistrationInitiated();
        Task<CurrentUserResult> GetCurrentUser();
        Task<string> UnAuthenticate();
    }
}
