namespace ThreatProtection.Contracts;

/// <summary>
/// Settings commands and queries the app sends to the service over the pipe.
/// </summary>
public static class SettingsCommands
{
    public class UpdateToken
    {
        public string AccessToken { get; set; }
    }

    public class GetThreatProtectionVersion
    {
    }
}
