using System;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// One file's scan record from the threat protection service, with the result of each scanner.
    /// </summary>
    public class FileActivityDetails
    {
        public Guid Id { get; set; }
        public string FilePath { get; set; }
        public string FileOrigin { get; set; }
        public ThreatType Threat { get; set; }
        public ScanOutcome Outcome { get; set; }
        public FileAction Action { get; set; }
        public DateTime ScanDate { get; set; }
        public ScanResult[] ScanResults { get; set; } = Array.Empty<ScanResult>();
    }
}
