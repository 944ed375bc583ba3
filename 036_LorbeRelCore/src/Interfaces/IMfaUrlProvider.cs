/*
 * Asynchronously resolves the URL for a given MFA deep link type.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces;

public interface IMfaUrlProvider
{
    Task<Uri> GetMfaUrl(MFADeepLinkType type);
}
