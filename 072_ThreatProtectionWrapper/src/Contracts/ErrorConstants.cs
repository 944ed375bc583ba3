namespace ThreatProtection.Wrapper.Contracts
{
    /// <summary>
    /// The native library's error codes. None is named on this side, so a code's description is
    /// its number.
    /// </summary>
    public enum ErrorConstants
    {
    }
}
