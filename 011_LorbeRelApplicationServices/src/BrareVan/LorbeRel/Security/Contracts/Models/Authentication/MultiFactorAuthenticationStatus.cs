/*
 * Multi-factor authentication state; NotSet, the zero value, is the default.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum MultiFactorAuthenticationStatus
{
    NotSet,
    Enabled,
    Disabled
}
