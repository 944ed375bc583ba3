/*
 * Public and Private certificate strings read from the native reply and mapped to Certification.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public class WrapperCertification
    {
        public string Public { get; set; }
        public string Private { get; set; }
    }
}
