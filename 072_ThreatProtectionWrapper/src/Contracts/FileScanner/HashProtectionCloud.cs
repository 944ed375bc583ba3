namespace ThreatProtection.Wrapper.Contracts.FileScanner
{
    /// <summary>
    /// The file lists of the scanner configuration; ScannerConfiguration takes its two extension
    /// arrays from here.
    /// </summary>
    public class HashProtectionCloud
    {
        public string[] PortableExecutableExtensions { get; set; }
        public string[] OtherExtensions { get; set; }
    }
}
