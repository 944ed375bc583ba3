namespace ThreatProtectionService.Core.Models.FileScanner
{
    /// <summary>
    /// Scanner Configuration settings determined by the VM service policy
    /// </summary>
    public class ScannerConfiguration
    {
        /// <summary>
        /// Relevant Portable Executable extensions
        /// </summary>
        public string[] PortableExecutableExtensions
        {
            // Auto-property with no initializer, so this stays null until set; readers must handle
            // a missing array as well as an empty one.
            get;
            set;
        }

        /// <summary>
        /// Releveant Other extensions
        /// </summary>
        public string[] OtherExtensions
        {
            get;
            set;
        }

        /// <summary>
        /// Denote's what the limit in size on a File is
        /// </summary>
        public int SizeLimit
        {
            // No range check here: zero or negative values are stored as given and the unit is not
            // fixed by this class.
            get;
            set;
        }

        /// <summary>
        /// Denotes what the threshold high value is
        /// </summary>
        public string ThresholdHigh
        {
            // Kept as a string, not a number, so any parsing and comparison with ThresholdLow
            // happens elsewhere.
            get;
            set;
        }

        /// <summary>
        /// Denotes what the threshold low value is
        /// </summary>
        public string ThresholdLow
        {
            get;
            set;
        }
    }
}
