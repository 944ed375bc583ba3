/*
 * Registers a user from login credentials, with cancellation, and returns a Result that carries no
 * value.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Interfaces.Signup
{
    public interface IUserRegistrator
    {
        Task<Result> Register(UserLoginCredentials credentials, CancellationToken token);
    }
}
