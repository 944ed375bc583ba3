using LorbeRel.Core.Models.Certificates;
using System.Security.Cryptography;

namespace LorbeRel.Core.Interfaces.Certificates;

/// <summary>
/// Checks that a file is signed, either against expected certificate data or by Authenticode alone.
/// </summary>
public interface IFileSigningValidatorWrapper
{
    /// <summary>
    /// Verifies the signing certificates of a file and validates its thumbprint, name and issuer OID.
    /// </summary>
    /// <param name="fileName">Path to an executable file.</param>
    /// <param name="certificateInfo">File information with expected signing certificate data.</param>
    /// <returns>Returns true if signing certificates are valid, false if not.</returns>
    public bool IsValid(string fileName, SigningCertificate certificateInfo);

    /// <summary>
    /// Verifies the authenticode signature of a file.
    /// </summary>
    /// <param name="fileName">Path to an executable file.</param>
    /// <returns>Returns true if signing certificates are valid, false if not.</returns>
    public bool IsValid(string fileName);
}
