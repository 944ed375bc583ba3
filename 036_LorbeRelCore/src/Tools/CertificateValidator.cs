using LorbeRel.Core.Abstract.Log.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Tools
{
    /// <summary>
    /// Accepts a server chain only if its last element matches a stored root certificate and the
    /// platform reported no policy error but chain errors, or if no roots are stored and the
    /// platform reported no policy errors.
    /// </summary>
    public static class CertificateValidator
    {
        private static readonly ILog Log = LogProvider.GetCurrentClassLogger();
        private static readonly object Lock = new object();
        private static Lazy<List<X509Certificate2>> _certificatesInDisk = new Lazy<List<X509Certificate2>>(
            () => LoadCertificatesFromDir(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates")).ToList());

        public static bool ValidateRootCertificate(X509Chain chain, SslPolicyErrors errors)
        {
            // Serializes access to the shared root list and the log output across concurrent
            // handshakes.
            lock (Lock)
            {
                // With no stored roots, pinning is not possible, so the platform's own verdict
                // decides.
                if (!_certificatesInDisk.Value.Any())
                {
                    return errors == SslPolicyErrors.None;
                }

                // A stored root stands in only for the platform's trust in the chain; a name
                // mismatch or a missing certificate still fails.
                if ((errors & ~SslPolicyErrors.RemoteCertificateChainErrors) != SslPolicyErrors.None)
                {
                    return false;
                }

                try
                {
                    X509ChainElement rootChainElement = GetRootChainElement(chain);

                    // X509Certificate.Equals matches by issuer name and serial number, not by the
                    // full encoded bytes.
                    if (_certificatesInDisk.Value.Any(x => rootChainElement.Certificate.Equals(x)))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                // Only chains that were read successfully but matched no stored root are logged.
                LogReceivedCertificates(chain);

                return false;
            }
        }

        /// <summary>
        /// The last element of a built chain is taken as its root.
        /// </summary>
        private static X509ChainElement GetRootChainElement(X509Chain chain)
        {
            return chain.ChainElements[chain.ChainElements.Count - 1];
        }

        private static IEnumerable<X509Certificate2> LoadCertificatesFromDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                return Directory.EnumerateFiles(dir, "*.cer").Select(s => new X509Certificate2(s));
            }

            return Enumerable.Empty<X509Certificate2>();
        }

        private static void LogReceivedCertificates(X509Chain chain)
        {
            Log.Info("No certificate was found in the chain. Received these certificates:");

            foreach (X509ChainElement chainElement in chain.ChainElements)
            {
                var cert = chainElement.Certificate;
                Log.Warn($"Issuer: {cert.IssuerName.Name}. Serial number: {cert.SerialNumber}");
            }
        }
    }
}
