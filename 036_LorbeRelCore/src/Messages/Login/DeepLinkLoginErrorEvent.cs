/*
 * Carries the error code string from a failed deep-link login attempt.
 */
namespace LorbeRel.Core.Messages.Login
{
    public struct DeepLinkLoginErrorEvent
    {
        public DeepLinkLoginErrorEvent(string errorCode)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }
}
