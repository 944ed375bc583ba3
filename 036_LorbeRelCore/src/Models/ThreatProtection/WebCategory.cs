/*
 * Holds one web category's id, name and whether it is enabled.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public class WebCategory
    {
        public int Id { get; set; }
        public string Category { get; set; }
        public bool Enabled { get; set; }
    }
}
