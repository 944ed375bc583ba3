/*
 * Identifies one certificate by OID, thumbprint and name, all init-only and empty by default.
 */
namespace LorbeRel.Core.Contracts.Models.Config;

public class CertificateDefinition
{
    public string Oid { get; init; } = string.Empty;

    public string Thumbprint { get; init; } = string.Empty;

    public string Name { get; init; } = string.Empty;
}
