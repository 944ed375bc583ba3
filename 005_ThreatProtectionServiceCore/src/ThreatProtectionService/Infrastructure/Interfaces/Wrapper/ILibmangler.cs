using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Infrastructure.Interfaces.Wrapper
{
    /// <summary>
    /// The web filter library (libmangler) as the service calls it. Here, in Core, because both
    /// its implementation (ThreatProtection.Wrapper) and its callers (Infrastructure) reference Core.
    /// </summary>
    public interface ILibmangler
    {
        void Start();
        void Stop();
        void Shutdown();
        Certification GenerateCertificate(string issuer);
        void SetToken(string token);
        void SetEndpoint(string apiEndpoint);
        void ClearFilters();
        void ClearFilters(int referrerId);
        void ClearStats();
        void ClearStats(int referrerId);
        string Version();
    }
}
