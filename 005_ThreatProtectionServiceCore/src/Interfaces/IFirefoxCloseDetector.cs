namespace ThreatProtectionService.Core.Interfaces
{
    /// <summary>
    /// Whether a user's running Firefox must be closed for its certificate settings to apply.
    /// </summary>
    public interface IFirefoxCloseDetector
    {
        bool CloseIsRequired(string userName, string domainName);
    }
}
