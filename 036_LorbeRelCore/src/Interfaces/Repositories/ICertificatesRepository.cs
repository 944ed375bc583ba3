/*
 * Holds known certificates as general info in a string-keyed dictionary. AddCertificate stores a
 * certificate with a trusted flag, and TrustCertificate marks a given certificate as trusted.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Core.Interfaces.Repositories
{
    public interface ICertificatesRepository
    {
        Dictionary<string, CertInfoGeneral> Certificates { get; }

        void AddCertificate(X509Certificate2 cert, bool trusted);
        void TrustCertificate(X509Certificate2 cert);
    }
}
