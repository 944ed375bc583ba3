/*
 * Sends a password change link, with cancellation, and wraps the outcome together with a User in a
 * Result.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Interfaces.PasswordChange
{
    public interface IPasswordChanger
    {
        Task<Result<User>> SendPasswordChangeLink(CancellationToken cancellationToken);
    }
}
