/*
 * URL category as the native library lists it, including whether it is enabled.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public class WrapperUrlCategory
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
    }
}
