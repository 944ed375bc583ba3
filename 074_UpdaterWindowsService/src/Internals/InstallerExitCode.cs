namespace UpdaterWindowsService.Internals
{
    /// <summary>
    /// The service's own installer result codes, the same numbers InnoUpdateInstaller returns.
    /// </summary>
    internal enum InstallerExitCode
    {
        InstallLaunchFailed = -2,
        InstallerReportedError = -2,
        VerificationError = -3,
        SetupFileCorruptedOrUnsupported = -5,
        RestartRequired = 3010
    }
}
