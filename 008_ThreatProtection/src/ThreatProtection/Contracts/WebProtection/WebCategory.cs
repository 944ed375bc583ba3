/*
 * Class counterpart of WebCategoryDto: id, category name and enabled flag.
 */
namespace ThreatProtection.Contracts.WebProtection;

public class WebCategory
{
    public int Id { get; set; }
    public string Category { get; set; }
    public bool Enabled { get; set; }
}
