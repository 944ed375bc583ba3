/*
 * Keeps an in-memory table of X.509 certificates keyed by thumbprint, filled once at construction
 * from the .cer files in a directory and then grown or updated by callers. Loaded certificates get
 * both flags set true. Added ones get the first flag false and the second as passed in, and
 * trusting a known certificate sets both true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Infrastructure.Certificates
{
    public class CertificatesRepository : ICertificatesRepository
    {
        public Dictionary<string, CertInfoGeneral> Certificates { get; }

        public CertificatesRepository(string certificatesDir)
        {
            Certificates = LoadCertificates(certificatesDir);
        }

        public void AddCertificate(X509Certificate2 cert, bool trusted)
        {
            // A duplicate thumbprint is ignored, so a later add never changes an existing entry's
            // flags.
            if (!Certificates.ContainsKey(cert.Thumbprint))
            {
                Certificates.Add(cert.Thumbprint, new CertInfoGeneral(false, trusted, cert));
            }
        }

        public void TrustCertificate(X509Certificate2 cert)
        {
            // Unknown certificates are not added here, so the call does nothing for them.
            if (Certificates.ContainsKey(cert.Thumbprint))
            {
                Certificates[cert.Thumbprint] = new CertInfoGeneral(true, true, cert);
            }
        }

        private Dictionary<string, CertInfoGeneral> LoadCertificates(string dir)
        {
            try
            {
                // Each file is opened twice, once for the key and once for the value. ToDictionary
                // throws if two files share a thumbprint.
                return System.IO.Directory.EnumerateFiles(dir, "*.cer")
                    .Select(s => new KeyValuePair<string, CertInfoGeneral>(
                        new X509Certificate2(s).Thumbprint,
                        new CertInfoGeneral(true, true, new X509Certificate2(s))))
                    .ToDictionary(x => x.Key, x => x.Value);
            }
            catch (Exception)
            {
                // Any failure, such as a missing directory, an unreadable file or a duplicate
                // thumbprint, discards every certificate and leaves the table empty.
                return new Dictionary<string, CertInfoGeneral>();
            }
        }
    }
}
