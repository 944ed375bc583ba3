namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// The machine's trusted root certificates, where the web filter's certificate is installed.
    /// </summary>
    public interface IRootCertificateStore
    {
        void UpdateCertificate(string certificate);

        void DeleteIssuedCertificates(string issuer);
    }
}
