/*
 * Checks a file's Authenticode signature in two stages. VerifyFileSignature asks WinVerifyTrust
 * whether the embedded signature is intact, and IsValidSigning compares the signing certificate
 * with the caller's CertificateInfo. IsValid runs them in that order and stops at the first
 * failure. The native call needs structures in unmanaged memory, which are allocated, passed by
 * pointer and freed within one call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Melranex.Common.Validation.FileSigning.Enums;

namespace Melranex.Common.Validation.FileSigning
{
    /// <summary>
    /// Authenticode checks through Windows' WinVerifyTrust. Where Windows is not there to check,
    /// every file is refused.
    /// </summary>
    public static class FileSigningValidator
    {
        private static readonly Guid WintrustActionGenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
        private const string CertificatePoliciesOid = "2.5.29.32";
        /// <summary>
        /// The unchecked cast stores the unsigned constant as the negative int that WinVerifyTrust
        /// returns, so the switch can match it.
        /// </summary>
        private const int TrustENoSignature = unchecked((int)0x800B0100);

        /// <summary>
        /// True only when the signature is valid and its certificate is the expected one.
        /// </summary>
        public static bool IsValid(string fileName, CertificateInfo certificateInfo)
        {
            // The && short-circuits, so the certificate is read only after the signature itself
            // checked out.
            return VerifyFileSignature(fileName) == FileSignatureVerificationResult.kOk
                   && IsValidSigning(fileName, certificateInfo);
        }

        public static FileSignatureVerificationResult VerifyFileSignature(string fileName)
        {
            // Off Windows the result is kNotVerifiable, which IsValid treats like any other result
            // that is not kOk.
            if (!OperatingSystem.IsWindows())
            {
                return FileSignatureVerificationResult.kNotVerifiable;
            }

            var fileInfo = new WinTrustFileInfo
            {
                cbStruct = (uint)Marshal.SizeOf<WinTrustFileInfo>(),
                pcwszFilePath = Marshal.StringToCoTaskMemUni(fileName)
            };
            // The file structure gets its own unmanaged block because WinTrustData holds it by
            // pointer.
            var fileInfoPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf<WinTrustFileInfo>());
            try
            {
                Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
                // No UI, no revocation check, a file subject, no state kept between calls.
                var data = new WinTrustData
                {
                    cbStruct = (uint)Marshal.SizeOf<WinTrustData>(),
                    dwUIChoice = 2,
                    dwUnionChoice = 1,
                    pFile = fileInfoPtr
                };
                var result = WinVerifyTrust(new IntPtr(-1), WintrustActionGenericVerifyV2, ref data);
                // Zero maps to kOk and the no-signature code maps to kNoSignature; every other
                // nonzero code becomes kInvalidSignature.
                return result switch
                {
                    0 => FileSignatureVerificationResult.kOk,
                    TrustENoSignature => FileSignatureVerificationResult.kNoSignature,
                    _ => FileSignatureVerificationResult.kInvalidSignature
                };
            }
            finally
            {
                // Both unmanaged blocks are freed whether WinVerifyTrust returned or threw.
                Marshal.FreeCoTaskMem(fileInfo.pcwszFilePath);
                Marshal.FreeCoTaskMem(fileInfoPtr);
            }
        }

        /// <summary>
        /// Compares the signer certificate with the expected one; any failure, an unsigned file or a
        /// platform that cannot read signatures gives false.
        /// </summary>
        public static bool IsValidSigning(string fileName, CertificateInfo certificateInfo)
        {
            if (!OperatingSystem.IsWindows() || certificateInfo == null)
            {
                return false;
            }

            try
            {
                var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
                // All six checks must pass, in this order: the policy OID, chain validation by
                // Verify, a non-empty subject, the expected name within the subject, a thumbprint
                // equal apart from case (ab12 matches AB12), and an expiry later than local now.
                return IsIssuedUnderPolicy(cert, certificateInfo.IssuerOid) &&
                       cert.Verify() &&
                       !string.IsNullOrEmpty(cert.SubjectName.Name) &&
                       cert.Subject.Contains(certificateInfo.CertificateName) &&
                       string.Equals(cert.Thumbprint, certificateInfo.CertificateThumbprint, StringComparison.OrdinalIgnoreCase) &&
                       cert.NotAfter > DateTime.Now;
            }
            catch (Exception)
            {
                // Any exception is turned into false, such as one from an unsigned file or from a
                // null expected name or OID passed to Contains.
                return false;
            }
        }

        private static bool IsIssuedUnderPolicy(X509Certificate2 certificate, string issuerOid)
        {
            // Renders each certificate-policies extension as text and searches it for the OID; a
            // certificate without that extension gives false.
            return certificate.Extensions
                .Cast<X509Extension>()
                .Where(ext => ext.Oid?.Value == CertificatePoliciesOid)
                .Select(ext => new AsnEncodedData(ext.Oid, ext.RawData).Format(true))
                .Any(text => text.Contains(issuerOid));
        }

        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WinTrustData pWVTData);

        /// <summary>
        /// Sequential layout with the fields in native order; the native call reads this memory
        /// directly, so reordering or dropping a field breaks it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustFileInfo
        {
            public uint cbStruct;
            public IntPtr pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public uint cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public uint dwUIChoice;
            public uint fdwRevocationChecks;
            public uint dwUnionChoice;
            public IntPtr pFile;
            public uint dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public uint dwProvFlags;
            public uint dwUIContext;
            public IntPtr pSignatureSettings;
        }
    }
}
