/*
 * Registers an account and then signs in with the same credentials, returning the authenticated
 * user or the error from whichever step failed first.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Signup;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Infrastructure.Signup
{
    public class UserCreationManager
    {
        private readonly IUserRegistrator _userRegistrator;
        private readonly IAuthenticator _authenticator;

        public UserCreationManager(IUserRegistrator userRegistrator, IAuthenticator authenticator)
        {
            _userRegistrator = userRegistrator;
            _authenticator = authenticator;
        }

        public async Task<Result<User>> CreateAuthenticatedUser(Credentials credentials, CancellationToken cancellationToken)
        {
            var registrationResult = await _userRegistrator.Register(credentials, cancellationToken);
            if (!registrationResult.Success)
            {
                // When registration fails, authentication is never attempted.
                return Result.Fail<User>(registrationResult.Error);
            }

            // The cancellation token is not passed on here. If this step fails, the account
            // registered above still exists even though the result is a failure.
            var authenticationResult = await _authenticator.Authenticate(credentials);
            if (!authenticationResult.Success)
            {
                return Result.Fail<User>(authenticationResult.Error);
            }

            return Result.Ok<User>(authenticationResult.Value);
        }
    }
}
