/*
 * Plain settable data object holding scanner settings: a hash cloud section, a size limit and two
 * threshold strings.
 */
using Newtonsoft.Json;

namespace ThreatProtection.Wrapper.Contracts.FileScanner
{
    public class WrapperScannerConfiguration
    {
        public HashProtectionCloud HashProtectionCloud { get; set; }
        public int Sizelimit { get; set; }
        /// <summary>
        /// Thresholds are kept as strings, and nothing here parses or range-checks them.
        /// </summary>
        public string Threshold_high { get; set; }
        public string Threshold_low { get; set; }
    }
}
