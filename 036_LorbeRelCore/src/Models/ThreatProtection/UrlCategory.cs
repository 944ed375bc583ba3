/*
 * Mutable record of one URL category: its numeric id, category name, description and on/off state.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public class UrlCategory
    {
        public int Id { get; set; }
        public string Category { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }
    }
}
