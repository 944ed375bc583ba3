namespace ThreatProtectionService.Core.Common;

public static class ApplicationPaths
{
    /// <summary>
    /// The machine-wide application data folder (C:\ProgramData on Windows).
    /// </summary>
    public static string CommonAppData => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
}
