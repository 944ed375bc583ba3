/*
 * Declares two lookups keyed by file name: a signing certificate and a checksum string.
 */
using SigningCertificate = LorbeRel.Core.Models.Certificates.SigningCertificate;
namespace LorbeRel.Infrastructure.Windows.Certificates;

public interface IFileSigningManager
{
    SigningCertificate GetCertificate(string filename);
    string GetChecksum(string filename);
}
