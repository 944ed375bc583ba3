/*
 * Builds a Certification for an issuer by handing the issuer string unchanged to the injected
 * ILibmangler wrapper, which does all the generation.
 */
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;

namespace ThreatProtectionService.Infrastructure.Settings
{
    public class CertificateGenerator : ICertificateGenerator
    {
        private readonly ILibmangler _libmangler;
        public CertificateGenerator(ILibmangler libmangler)
        {
            _libmangler = libmangler;
        }

        /// <summary>
        /// No checks happen here, so a null or empty issuer and any exception pass straight through
        /// to or from the wrapper.
        /// </summary>
        public Certification GenerateCertificate(string issuer)
        {
            return _libmangler.GenerateCertificate(issuer);
        }
    }
}
