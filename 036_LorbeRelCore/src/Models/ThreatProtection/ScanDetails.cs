namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// Message is the scanner's text; LocalizedMessage is set on this side for display.
    /// </summary>
    public class ScanDetails
    {
        public int ErrorId { get; set; }
        public int MessageId { get; set; }
        public string Message { get; set; }
        public string LocalizedMessage { get; set; }
    }
}
