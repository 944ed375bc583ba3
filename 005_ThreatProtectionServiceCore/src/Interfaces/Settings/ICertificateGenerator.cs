/*
 * Contract that turns an issuer string into a Certification value.
 */
using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Core.Interfaces.Settings
{
    public interface ICertificateGenerator
    {
        Certification GenerateCertificate(string issuer);
    }
}
