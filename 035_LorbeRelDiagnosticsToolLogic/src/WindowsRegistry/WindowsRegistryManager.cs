/*
 * Writes a value under HKEY_LOCAL_MACHINE and logs failures instead of throwing them.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;

namespace LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public interface IRegistryManager
{
    void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue);
}

public class WindowsRegistryManager : IRegistryManager
{
    private readonly ILogger<WindowsRegistryManager> _log;

    public WindowsRegistryManager(ILogger<WindowsRegistryManager> log)
    {
        _log = log;
    }

    public void SetLocalMachineRegistryValue(string registryPath, string registryKey, object registryValue)
    {
        SetRegistryValue(Registry.LocalMachine, registryPath, registryKey, registryValue);
    }

    private void SetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object registryValue)
    {
        try
        {
            // The key is opened for writing. A missing key gives null, and the null-conditional
            // then skips the write with no log entry.
            using var pathElement = registryRoot.OpenSubKey(registryPath, true);
            // An int value is stored as REG_DWORD, because RegistryKey.SetValue infers the kind
            // from the value's type.
            pathElement?.SetValue(registryKey, registryValue);
        }
        catch (Exception ex)
        {
            // Every exception, including one for missing rights, is caught and logged, so callers
            // cannot tell a failed write from a successful one.
            var message = "Failed to set value in the registry";
            ReportRegistryAccessError(ex, message);
        }
    }

    private void ReportRegistryAccessError(Exception exception, string errorMessage)
    {
        var windowsRegistryAccessException = new WindowsRegistryAccessException(errorMessage, exception);
        _log.LogError(windowsRegistryAccessException, errorMessage);
    }
}
