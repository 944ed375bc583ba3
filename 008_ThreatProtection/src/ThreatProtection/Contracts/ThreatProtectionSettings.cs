namespace ThreatProtection.Contracts;

/// <summary>
/// The service's settings as configuration binds them (section Service); SettingsReadiness waits
/// for every property marked RequiredAtStartup.
/// </summary>
public class ThreatProtectionSettings
{
    [RequiredAtStartup]
    public string ThreatProtectionFolderPath { get; set; }

    /// <summary>Whether the user agreed to send crash reports.</summary>
    public bool LoggingConsentEnabled { get; set; }

    /// <summary>The libmangler version that last ran, to check its database is compatible.</summary>
    public string LastUsedLibmanglerVersion { get; set; }
}
