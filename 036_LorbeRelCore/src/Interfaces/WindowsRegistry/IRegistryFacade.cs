namespace LorbeRel.Core.Interfaces.WindowsRegistry;

/// <summary>
/// Registry operations used by the updater and for startup.
/// </summary>
public interface IRegistryFacade
{
    void AddUpdaterProduct(string name, string feedUrl);
    bool IsUpdaterProductRegistered();
    bool IsRalreRaInstalled();
    /// <summary>
    /// Reads an environment variable for the listed user SIDs.
    /// </summary>
    string GetEnvironmentVariableForUsers(string variableName, string[] userSids);
    /// <summary>
    /// Registers an executable with arguments to run once at the next startup.
    /// </summary>
    void SafeRegisterRunOnceExecutable(string executablePath, string arguments);
    /// <summary>
    /// Records whether the user allows anonymous diagnostics data.
    /// </summary>
    void SetDiagnosticsConsent(bool consent);
}
