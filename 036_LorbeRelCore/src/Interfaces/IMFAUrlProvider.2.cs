/*
 * Resolves asynchronously the URL for a given MFA deep link type.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces;

public interface IMFAUrlProvider
{
    Task<Uri> GetMFAUrl(MFADeepLinkType type);
}
