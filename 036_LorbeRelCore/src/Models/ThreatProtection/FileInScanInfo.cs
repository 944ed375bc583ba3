using System;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// A file the service is scanning now.
    /// </summary>
    public class FileInScanInfo
    {
        public Guid Id { get; set; }
        public string FilePath { get; set; }
        public string FileOrigin { get; set; }
    }
}
