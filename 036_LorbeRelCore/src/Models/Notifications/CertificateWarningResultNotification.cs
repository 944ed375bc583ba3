/*
 * Wraps a certificate warning result in an Event. The constructor sets the result once, and it is
 * read-only after that.
 */
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Core.Models.Notifications
{
    public class CertificateWarningResultNotification : Event
    {
        public CertificateWarningResult Result { get; }

        public CertificateWarningResultNotification(CertificateWarningResult result)
        {
            Result = result;
        }
    }
}
