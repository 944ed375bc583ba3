/*
 * Pairs legacy and current certificate definitions under the Certificates section name, each
 * defaulting to an empty definition.
 */
namespace LorbeRel.Core.Contracts.Models.Config;

public class CertificatesConfig
{
    public const string SectionName = "Certificates";

    public CertificateDefinition Legacy { get; init; } = new();

    public CertificateDefinition Current { get; init; } = new();
}
