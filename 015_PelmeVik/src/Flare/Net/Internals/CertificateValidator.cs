/*
 * Checks signed files in two separate ways. IsValidCertificate asks the Windows WinVerifyTrust API
 * to verify a file's embedded signature. IsValidSigning reads the signer certificate from the file
 * and matches it against a CertificateInfo. That match requires the issuer policy, a valid chain,
 * the subject name, the thumbprint and an unexpired date.
 */
using PelmeVik.Flare.Net.Internals.Utility;
using PelmeVik.Flare.Net.Internals.WinTrust;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PelmeVik.Flare.Net.Internals
{
    internal static class CertificateValidator
    {
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);
        private const string WINTRUST_ACTION_GENERIC_VERIFY_V2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";
        /// <summary>
        /// Only extensions whose OID equals this value are searched for the expected issuer OID.
        /// </summary>
        private const string CertificatePoliciesAnyPolicyOid = "2.5.29.32";

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern WinVerifyTrustResult WinVerifyTrust(
            [In] IntPtr hwnd,
            [In][MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID,
            [In] WinTrustData pWVTData);

        public static bool IsValidCertificate(string fileName)
        {
            // The usings dispose in reverse order after the call returns, so the unmanaged path
            // string stays allocated while WinVerifyTrust reads it.
            using (WinTrustFileInfo winTrustFileInfo = new WinTrustFileInfo(fileName))
            using (WinTrustData winTrustData = new WinTrustData(winTrustFileInfo))
            {
                Guid guidAction = new Guid(WINTRUST_ACTION_GENERIC_VERIFY_V2);
                // Every result other than Success, including any trust failure code, yields false.
                return CertificateValidator.WinVerifyTrust(INVALID_HANDLE_VALUE, guidAction, winTrustData) ==
                    WinVerifyTrustResult.Success;
            }
        }

        public static bool IsValidSigning(string setupFile, CertificateInfo certificateInfo)
        {
            try
            {
                // CreateFromSignedFile throws for a file without a signature; the catch below
                // turns that, and any other exception, into false.
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(setupFile));

                // The && chain short-circuits, so the chain build in Verify only runs after the
                // issuer policy check passes. Subject.Contains is a case-sensitive substring test.
                // The expiry is checked against local time.
                var isCertificateOk =
                    CertificateValidator.IsCertificateCodeSigningEV(cert, certificateInfo) &&
                    cert.Verify() &&
                    !String.IsNullOrEmpty(cert.SubjectName.Name) &&
                    cert.Subject.Contains(certificateInfo.CertificateName) &&
                    !String.IsNullOrEmpty(cert.Thumbprint) &&
                    cert.Thumbprint!.EqualsIgnoringCase(certificateInfo.CertificateThumbprint) &&
                    cert.NotAfter > DateTime.Now;

                return isCertificateOk;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsCertificateCodeSigningEV(X509Certificate2 certificate, CertificateInfo certificateToValidate)
        {
            // Formats each matching extension as multi-line text and substring-searches it for the
            // issuer OID. A certificate without such an extension returns false.
            return certificate
                .Extensions
                .Cast<X509Extension>()
                .Where(ext => ext.Oid.Value! == CertificatePoliciesAnyPolicyOid)
                .Select(ext => new AsnEncodedData(ext.Oid, ext.RawData).Format(true))
                .Any(extract => extract.Contains(certificateToValidate.IssuerOid));
        }
    }
}
