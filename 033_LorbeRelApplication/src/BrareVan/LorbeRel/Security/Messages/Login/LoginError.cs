/*
 * Event carrying an ApiResultType and a LoginErrorOrigin, both set in the constructor and
 * read-only afterwards.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Signing in failed.
/// </summary>
public sealed class LoginError : IEvent
{
    public LoginError(ApiResultType resultType, LoginErrorOrigin origin)
    {
        ResultType = resultType;
        Origin = origin;
    }

    public ApiResultType ResultType { get; }

    public LoginErrorOrigin Origin { get; }
}
