/*
 * Event carrying the ApiResultType of a failed sign-up; unlike LoginError, it records no origin.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// Signing up failed.
/// </summary>
public sealed class UserRegisterError : IEvent
{
    public UserRegisterError(ApiResultType resultType)
    {
        ResultType = resultType;
    }

    public ApiResultType ResultType { get; }
}
