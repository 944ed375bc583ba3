/*
 * Lists login outcomes, and Success is 0 and so the default value.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public enum AuthenticationResultType
    {
        Success,
        WrongCredentials,
        ServiceUnreachable,
        Unknown
    }
}
