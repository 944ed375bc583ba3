namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// An installed app with a known vulnerability, and the version that fixes it.
    /// </summary>
    public class VulnerableApp
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string FixedVersion { get; set; }
        public string Icon { get; set; }
        public int Severity { get; set; }
    }
}
