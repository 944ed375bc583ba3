/*
 * Two certificate data holders: both keep the certificate and private key as strings, and the
 * current one adds a ValidUntil time.
 */
using System;

namespace LorbeRel.Core.Models.Certificates
{
    public class CertificateWithPrivateKey
    {
        public string PrivateKey { get; set; }
        public string Certificate { get; set; }
    }

    public class CurrentPrivateCertificate
    {
        public string PrivateKey { get; set; }
        public string Certificate { get; set; }
        public DateTime ValidUntil { get; set; }
    }
}
