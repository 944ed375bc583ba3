/*
 * Builds SHA-1 fingerprints from the device attributes joined with a scope string, with a user
 * email prepended for the user variant, and passes each result to the matching Bridalia context
 * setter.
 */
using FendaTo.Core;
using System.Diagnostics.CodeAnalysis;
using FendaTo.Core;

namespace LorbeRel.Infrastructure.Analytics;

[ExcludeFromCodeCoverage]
public sealed class AnalyticsFingerprintContext : IAnalyticsFingerprintContext
{
    public void SetDeviceFingerprint(string scope)
    {
        moose.bridalia.Bridalia.BridaliaSetContextDeviceFp(DeviceFingerprint(scope));
    }

    public void SetUserFingerprint(string userEmail, string scope)
    {
        moose.bridalia.Bridalia.BridaliaSetContextUserBridaliaFp(UserFingerprint(userEmail, scope));
    }

    internal static string DeviceFingerprint(string scope)
    {
        return HashingString.GetHashSha1(DevicePropertiesGetter.GetDeviceAttributes() + scope);
    }

    internal static string UserFingerprint(string userEmail, string scope)
    {
        // The email comes first, so each email gives a different hash input for the same device
        // and scope.
        return HashingString.GetHashSha1(userEmail + DevicePropertiesGetter.GetDeviceAttributes() + scope);
    }

}
