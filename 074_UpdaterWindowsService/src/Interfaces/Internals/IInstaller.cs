namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>
    /// Runs one setup program and returns its mapped exit code.
    /// </summary>
    internal interface IInstaller
    {
        int Install(string updatesExe, string productName, bool isBgUpdate = true, bool closeBgu = false);
    }
}
