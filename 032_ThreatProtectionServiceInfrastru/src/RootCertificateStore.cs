/*
 * Keeps one root certificate, passed in as text, in the local machine's trusted root store.
 * UpdateCertificate does nothing if a certificate with the same thumbprint is already present.
 * Otherwise it removes certificates whose issuer matches the new one's issuer name and then adds
 * the new certificate. Every store access goes through StoreInteractor, which opens the store
 * read-write for each call, logs and reports failures, and returns the type's default value
 * instead of throwing.
 */
using NLog;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure
{
    public class RootCertificateStore : IRootCertificateStore
    {
        readonly ILogger _logger;
        private readonly ICrashReporting _crashReporting;

        public RootCertificateStore(ILogger logger, ICrashReporting crashReporting)
        {
            _logger = logger;
            _crashReporting = crashReporting;
        }
        public void UpdateCertificate(string certificate)
        {
            // The string is turned into UTF-8 bytes and loaded with an empty password.
            var cert = new X509Certificate2(Encoding.UTF8.GetBytes(certificate), string.Empty, X509KeyStorageFlags.PersistKeySet);

            if (FindByThumbprint(cert.Thumbprint).Count > 0)
            {
                return;
            }

            // Passing true reads the issuer's simple name, so certificates under the same issuer
            // name are removed before the add.
            DeleteIssuedCertificates(cert.GetNameInfo(X509NameType.SimpleName, true));
            StoreInteractor(store => store.Add(cert));
        }

        public void DeleteIssuedCertificates(string issuer)
        {
            var toDelete = Find(issuer);

            // Find returns null when the store could not be opened, so this check skips the
            // removal.
            if (toDelete != null && toDelete.Count > 0)
            {
                StoreInteractor(store => store.RemoveRange(toDelete));
            }
        }
        private X509Certificate2Collection Find(string issuer)
        {
            // validOnly false also matches expired or untrusted certificates.
            return StoreInteractor(
                store => store.Certificates.Find(X509FindType.FindByIssuerName, issuer, false));
        }

        public X509Certificate2Collection FindByThumbprint(string thumbprint)
        {
            return StoreInteractor(
                store => store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false));
        }

        void StoreInteractor(Action< X509Store> storeAction)
        {
            // Wraps the action as a function that returns true, so both overloads share one open,
            // close and error path.
            StoreInteractor(x =>
            {
                storeAction(x);
                return true;
            });
        }

        T StoreInteractor<T>(Func<X509Store,T > storeAction)
        {

            try
            {
                var rootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                rootStore.Open(OpenFlags.ReadWrite);

                // If the action throws, Close is skipped and the method returns default(T), which
                // is null for the collection lookups.
                var data = storeAction(rootStore);

                rootStore.Close();

                return data;
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                _crashReporting?.SendException(exception);
            }

            return default(T);
        }
    }
}
