/*
 * Reports a login error as the ApiResultType value it was created with.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Messages.Login
{
    public struct LoginErrorEvent
    {
        public LoginErrorEvent(ApiResultType resultType)
        {
            ResultType = resultType;
        }

        public ApiResultType ResultType { get; }
    }
}
