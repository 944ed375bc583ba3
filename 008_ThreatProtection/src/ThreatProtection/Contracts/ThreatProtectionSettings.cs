namespace ThreatProtection.Contracts;

/// <summary>
/// The service's settings as configuration binds them (section Service); SettingsReadiness waits
/// for every property marked RequiredAtStartup.
/// </summary>
public class ThreatProtectionSettings
{
    [RequiredAtStartup]
    public string ThreatProtectionFolderPath { get; set; }
}
