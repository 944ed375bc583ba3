/*
 * Tells which token case failed: access token, renewal token, or no token found.
 */
namespace LorbeRel.Core.Errors;

public enum LorbeRelAPITokenExceptionType
{
    AccesToken,
    RenewalToken,
    TokenNotFound,
}
