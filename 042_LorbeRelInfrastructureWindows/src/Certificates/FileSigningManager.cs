/*
 * Reads who signed a file and what the file contains. The signer's certificate is taken from the
 * file's embedded signature and reduced to a thumbprint, a simple subject name and a policy OID.
 * The checksum hashes the whole file with SHA-256.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SigningCertificate = LorbeRel.Core.Models.Certificates.SigningCertificate;

namespace LorbeRel.Infrastructure.Windows.Certificates;

/// <summary>
/// The certificate a file is signed with (thumbprint, subject name, the first OID of its certificate
/// policies, which FileSigningValidator checks) and the file's SHA-256 checksum.
/// </summary>
public class FileSigningManager : IFileSigningManager
{
    private const string CertificatePoliciesOid = "2.5.29.32";

    public SigningCertificate GetCertificate(string filename)
    {
#pragma warning disable SYSLIB0057
        using var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filename));
#pragma warning restore SYSLIB0057
        return new SigningCertificate(certificate.Thumbprint, certificate.GetNameInfo(X509NameType.SimpleName, false),
            GetPolicyOid(certificate));
    }

    private static string GetPolicyOid(X509Certificate2 certificate)
    {
        var policies = certificate.Extensions
            .Cast<X509Extension>()
            .Where(ext => ext.Oid?.Value == CertificatePoliciesOid)
            .Select(ext => new AsnEncodedData(ext.Oid, ext.RawData).Format(false))
            .FirstOrDefault();
        return policies == null ? string.Empty : Regex.Match(policies, @"\d+(\.\d+)+").Value;
    }

    public string GetChecksum(string filename)
    {
        using var stream = File.OpenRead(filename);
        // The result is uppercase hex, 64 characters for the 32-byte digest.
        return Convert.ToHexString(SHA256.HashData(stream));
    }
}
