/*
 * A category paired with an array of URL records.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ReferrerInfoDto
{
    public string Category { get; set; }
    public UrlInfoDto[] Urls { get; set; }
}
