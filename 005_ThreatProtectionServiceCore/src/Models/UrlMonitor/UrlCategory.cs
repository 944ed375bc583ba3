/*
 * Describes one URL category: numeric id, title, category string, description and whether it is
 * enabled.
 */
namespace ThreatProtectionService.Core.Models.UrlMonitor
{
    public class UrlCategory
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }
    }
}
