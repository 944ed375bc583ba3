/*
 * Carries the X509 certificate that could not be found, and can travel both as an Event and as a
 * MediatR notification.
 */
using System.Security.Cryptography.X509Certificates;
using MediatR;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class CertificateNotFoundEvent : Event, INotification
    {
        public X509Certificate2 Cert { get; set; }

        public CertificateNotFoundEvent(X509Certificate2 cert)
        {
            Cert = cert;
        }
    }
}
