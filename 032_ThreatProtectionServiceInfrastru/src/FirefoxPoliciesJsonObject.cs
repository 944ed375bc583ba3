/*
 * Typed shape of a minimal policies.json; the lowercase policies property becomes the top-level
 * key that the helper indexes.
 */
namespace ThreatProtectionService.Infrastructure
{
    public class FirefoxCertConfig
    {
        public Policies policies { get; set; }
    }

    public class Policies
    {
        public Certificates Certificates { get; set; }

    }

    public class Certificates
    {
        public bool ImportEnterpriseRoots { get; set; }
    }
}
