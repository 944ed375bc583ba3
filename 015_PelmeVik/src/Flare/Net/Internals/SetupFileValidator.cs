/*
 * Decides whether a downloaded setup file may be used by checking, in order, its byte length, its
 * SHA-256 hash and, when enabled, its signature and signing certificate. The first check that
 * fails returns false. An expected length of 0 or an empty hash skips that check, and both
 * signature checks stay off unless the caller turns them on.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Melranex.Common.Validation.FileSigning;
using Melranex.Common.Validation.FileSigning.Enums;

namespace Flare.Net.Internals;

class SetupFileValidator
{
    public bool IsValid(string setupFile,
        int expectedLength,
        string expectedHash,
        CertificateInfo certificateInfo,
        bool validateCertificateChain = false,
        bool validateCert = false)
    {
        // The && short-circuits, so the whole file is only hashed once the length has matched.
        if (!(IsSetupLengthValid(setupFile, expectedLength) && IsSetupHashValid(setupFile, expectedHash)))
        {
            return false;
        }

        // Only this one exact verification result passes, and any other result value rejects the
        // file.
        if (validateCertificateChain && (FileSigningValidator.VerifyFileSignature(setupFile) !=
                                         FileSignatureVerificationResult
                                             .ValidFileSignature_AllMelranexLockSigned_IssuedBySalesforce))
        {
            return false;
        }

        if (validateCert && !FileSigningValidator.IsValidSigning(setupFile, certificateInfo))
        {
            return false;
        }

        return true;
    }

    private static bool IsSetupLengthValid(string setupFilePath, int expectedLength)
    {
        // If there were no length then ignore the validation (return true in this case).
        if (0 == expectedLength)
        {
            return true;
        }

        FileInfo fileInfo = new FileInfo(setupFilePath);
        return expectedLength == fileInfo.Length;
    }

    private static bool IsSetupHashValid(string setupFilePath, string hash)
    {
        // The ordinal comparison is case-sensitive against the lowercase hex built below, so an
        // expected hash written in uppercase does not match.
        return string.IsNullOrEmpty(hash)
               || CalculateSha256(setupFilePath).Equals(hash, StringComparison.Ordinal);
    }

    [Obsolete("MD5 hash is deprecated. Please use CalculateSha256 for SHA-256.", true)]
    private static string CalculateMD5(string filename)
    {
        using (MD5 md5 = MD5.Create())
        {
            using (FileStream stream = File.OpenRead(filename))
            {
                byte[] hash = md5.ComputeHash(stream);
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    private static string CalculateSha256(string fileName)
    {
        using (SHA256 hashAlgorithm = SHA256.Create())
        {
            using (FileStream stream = File.OpenRead(fileName))
            {
                byte[] hash = hashAlgorithm.ComputeHash(stream);
                // Bytes {0xAB, 0x01} become "AB-01" from BitConverter, then "AB01" without dashes,
                // then "ab01".
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
