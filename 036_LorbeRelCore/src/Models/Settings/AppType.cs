namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Native is zero, so it is the default.
/// </summary>
public enum AppType
{
    Native,
    HostedService,
    AppxPackage,
    Pwa,

    // Members the application's callers use
    Executable
}
