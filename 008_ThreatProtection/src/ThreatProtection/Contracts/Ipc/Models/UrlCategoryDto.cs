/*
 * Describes a URL category by id, name, description and enabled flag.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct UrlCategoryDto
{
    public int Id { get; set; }
    public string Category { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; }
}
