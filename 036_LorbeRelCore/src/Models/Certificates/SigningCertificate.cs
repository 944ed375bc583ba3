/*
 * Immutable record of a thumbprint, name and issuer OID, compared by value.
 */
namespace LorbeRel.Core.Models.Certificates;

public record SigningCertificate(string CertificateThumbprint, string CertificateName, string IssuerOid);
