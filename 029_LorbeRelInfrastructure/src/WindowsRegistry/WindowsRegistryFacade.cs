/*
 * Reads and writes the registry directly through Microsoft.Win32's Registry. It uses machine-wide
 * keys for the updater product, diagnostics consent, run-once list and uninstall list, and each
 * user's Environment key under HKEY_USERS. Each method opens its key, acts and disposes it, with
 * nothing cached. Only the run-once registration catches exceptions.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using LorbeRel.Core.Interfaces.WindowsRegistry;

namespace LorbeRel.Infrastructure.WindowsRegistry;

/// <summary>
/// The registry entries the service reads and writes: the product registered with the updater, the
/// diagnostics consent, the per-user environment, the run-once list and the installed programs.
/// </summary>
public class WindowsRegistryFacade(ILogger<WindowsRegistryFacade> logger) : IRegistryFacade
{
    private const string CompanyKey = @"SOFTWARE\DraviRel";
    private const string UpdaterProductsKey = @"SOFTWARE\DraviRel\Products";
    private const string UpdaterProductName = "LorbeRel";
    private const string RunOnceKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";
    private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

    public void AddUpdaterProduct(string name, string feedUrl)
    {
        using var key = Registry.LocalMachine.CreateSubKey($@"{UpdaterProductsKey}\{name}");
        key.SetValue("FeedUrl", feedUrl);
    }

    public bool IsUpdaterProductRegistered()
    {
        using var key = Registry.LocalMachine.OpenSubKey($@"{UpdaterProductsKey}\{UpdaterProductName}");
        // Checks only the fixed product name, whatever names AddUpdaterProduct wrote. A missing
        // key or a non-string FeedUrl gives false.
        return key?.GetValue("FeedUrl") is string;
    }

    public bool IsRalreRaInstalled()
    {
        using var uninstall = Registry.LocalMachine.OpenSubKey(UninstallKey);
        // Matches each entry's DisplayName case-insensitively. Entries without one are skipped,
        // and a missing Uninstall key gives false.
        return uninstall?.GetSubKeyNames().Any(name =>
        {
            using var program = uninstall.OpenSubKey(name);
            return (program?.GetValue("DisplayName") as string)?.Contains("RalreRa", StringComparison.OrdinalIgnoreCase) == true;
        }) == true;
    }

    public string GetEnvironmentVariableForUsers(string variableName, string[] userSids)
    {
        // The first non-empty value in SID order wins; null means no listed user has one.
        foreach (var sid in userSids)
        {
            using var environment = Registry.Users.OpenSubKey($@"{sid}\Environment");
            if (environment?.GetValue(variableName) is string value && !string.IsNullOrEmpty(value))
            {
                return value;
            }
        }

        return null;
    }

    public void SetDiagnosticsConsent(bool consent)
    {
        using var key = Registry.LocalMachine.CreateSubKey(CompanyKey);
        key.SetValue("DiagnosticsConsent", consent ? 1 : 0, RegistryValueKind.DWord);
    }

    public void SafeRegisterRunOnceExecutable(string executablePath, string arguments)
    {
        try
        {
            using var runOnce = Registry.LocalMachine.CreateSubKey(RunOnceKey);
            // The value is named after the file without its extension, so registering the same
            // file name again overwrites the earlier entry. The path is quoted, and TrimEnd drops
            // the space left when arguments is empty.
            runOnce.SetValue(Path.GetFileNameWithoutExtension(executablePath), $"\"{executablePath}\" {arguments}".TrimEnd());
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to register {path} to run once", executablePath);
        }
    }
}
