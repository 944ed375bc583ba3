using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

#nullable enable
/// <summary>
/// Reads the signed-in user through the account API's authenticator (the session's token); a
/// cancelled token stops the wait, not the request.
/// </summary>
public sealed class UserDataRetriever : IUserDataRetriever
{
    private readonly IAuthenticator _authenticator;

    public UserDataRetriever(IAuthenticator authenticator)
    {
        _authenticator = authenticator;
    }

    public Task<CurrentUserResult> GetCurrentUser(CancellationToken ct) => _authenticator.GetCurrentUser().WaitAsync(ct);
}
#nullable restore
