/*
 * Builds and reconciles the Firefox policy that imports the system's enterprise root certificates.
 * CreateCert returns a fresh typed config with ImportEnterpriseRoots set to true. ChangesMade
 * edits a parsed policies JSON tree in place to match that config, and reports whether anything
 * changed so the caller knows to write the file back.
 */
using Newtonsoft.Json.Linq;

namespace ThreatProtectionService.Infrastructure
{
    public static class FirefoxPoliciesHelper
    {
        public static FirefoxCertConfig CreateCert()
        {
            var policies = new Policies();
            var firefoxConfig = new FirefoxCertConfig();
            policies.Certificates = new Certificates {ImportEnterpriseRoots = true};
            firefoxConfig.policies = policies;
            return firefoxConfig;
        }

        public static bool ChangesMade(dynamic policies)
        {
            var certConfig = CreateCert();
            var isCertificatePropertyNull = policies["policies"]["Certificates"] == null;
            if (isCertificatePropertyNull)
            {
                // The whole Certificates section is added, serialized from the typed config, for
                // example {"ImportEnterpriseRoots": true}.
                policies["policies"]["Certificates"] = JToken.FromObject(certConfig.policies.Certificates);
                return true;
            }

            var isCorrectValueSet = policies["policies"]["Certificates"]["ImportEnterpriseRoots"] == certConfig.policies.Certificates.ImportEnterpriseRoots;
            if (!isCorrectValueSet)
            {
                // Only this key is overwritten; other entries under Certificates are kept.
                policies["policies"]["Certificates"]["ImportEnterpriseRoots"] = certConfig.policies.Certificates.ImportEnterpriseRoots;
                return true;
            }

            return false;
        }
    }
}
