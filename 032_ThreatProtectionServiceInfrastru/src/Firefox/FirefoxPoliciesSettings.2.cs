/*
 * Makes each Firefox installation found on the machine import OS enterprise root certificates by
 * writing or updating its distribution\policies.json. EnableEnterpriseRoots first rebuilds the
 * list of install directories from the default Program Files folder and a recursive walk of
 * HKLM\Software\Mozilla. It then applies EnableEnterpriseRootsByPath to each directory, counting
 * failures and reporting one aggregated exception that carries the last error. For each directory,
 * symlinked install folders, distribution folders and policy files are left alone. A missing file
 * is created from the helper's default policy, and an existing one is rewritten only when the
 * helper reports a change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Win32;
using NLog;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.FireFox;

public class FirefoxPoliciesSettings : IFirefoxPoliciesSettings
{
    private readonly ICrashReporting _crashReporting;
    private readonly ILogger _logger;
    private const string DefaultFirefoxLocation = @"C:\Program Files\Mozilla Firefox";
    private const string PoliciesJsonLocation = @"distribution\policies.json";
    private const string RegistryLocation = @"Software\Mozilla";
    private const string InstallDirectoryKey = "Install Directory";
    private const string PathToExeKey = "PathToExe";
    private const string FirefoxExeName = "firefox.exe";

    /// <summary>
    /// Cleared and refilled on every EnableEnterpriseRoots call. Duplicates are checked with exact
    /// string comparison, so the same folder spelled with a trailing backslash is added twice.
    /// </summary>
    private readonly List<string> _pathsToFirefoxDirectories = new();

    public FirefoxPoliciesSettings(ICrashReporting crashReporting, ILogger logger)
    {
        _crashReporting = crashReporting;
        _logger = logger;
    }

    public void EnableEnterpriseRoots()
    {
        LookForFirefoxLocations();

        // no firefox installation paths found
        if (_pathsToFirefoxDirectories.Count <= 0)
        {
            return;
        }

        // One failing directory does not stop the others; only the last exception is kept as the
        // inner exception.
        var failureCount = 0;
        Exception? exception = null;
        foreach (var path in _pathsToFirefoxDirectories)
        {
            try
            {
                EnableEnterpriseRootsByPath(path);
            }
            catch (Exception e)
            {
                failureCount++;
                exception = e;
            }
        }

        if (failureCount > 0)
        {
            _logger.Error($"Failed to enable enterprise.roots on {failureCount} / {_pathsToFirefoxDirectories.Count} paths.");
            _crashReporting.SendException(new FailedToEnableEnterpriseRootsException($"Failed to enable enterprise.roots on {failureCount} / {_pathsToFirefoxDirectories.Count} paths.", exception));
        }
    }

    public void EnableEnterpriseRootsByPath(string path)
    {
        if (!Directory.Exists(path))
        {
            _logger.Info("Path does not exist. Firefox install not found at requested location");
            return;
        }

        if (IsSymbolicLink(path))
        {
            _logger.Info("Assumed Firefox install directory is a symlink");
            return;
        }

        var policiesLocation = Path.Combine(path, PoliciesJsonLocation);
        // For example, "C:\Program Files\Mozilla Firefox" gives the folder "C:\Program
        // Files\Mozilla Firefox\distribution".
        var policiesDirectory = Path.GetDirectoryName(policiesLocation)!;

        if (!Directory.Exists(policiesDirectory))
        {
            // A folder created here is not checked for being a symlink.
            Directory.CreateDirectory(policiesDirectory);
        }
        else if (IsSymbolicLink(policiesDirectory))
        {
            _logger.Info("Existing policies distribution folder is a symlink.");
            return;
        }

        if (!File.Exists(policiesLocation))
        {
            var policy = FirefoxPoliciesHelper.CreateCert();
            // Writes {"policies":{"Certificates":{"ImportEnterpriseRoots":true}}} with
            // indentation.
            SaveCertificatesToPolicyFile(policiesLocation, policy);
            return;
        }

        if (IsSymbolicLink(policiesLocation))
        {
            _logger.Info("Existing policies file is a symlink.");
            return;
        }

        // Invalid JSON throws here, and the loop in EnableEnterpriseRoots counts it as a failure.
        var policies = JsonNode.Parse(File.ReadAllText(policiesLocation))!;
        var newPolicies = FirefoxPoliciesHelper.ChangesMade(policies);
        if (newPolicies)
        {
            SaveCertificatesToPolicyFile(policiesLocation, policies);
        }
    }

    private static void SaveCertificatesToPolicyFile(string policiesLocation, object data)
    {
        // Receives either the default policy object or the edited JsonNode tree. In the second
        // case every other key in the existing file is written back unchanged.
        var json = JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true });
        File.WriteAllText(policiesLocation, json);
    }

    private void LookForFirefoxLocations()
    {
        _pathsToFirefoxDirectories.Clear();
        if (Directory.Exists(DefaultFirefoxLocation))
        {
            _pathsToFirefoxDirectories.Add(DefaultFirefoxLocation);
        }

        try
        {
            // A missing Mozilla key gives null, which LookForKeyValueInRegistry treats as nothing
            // to do.
            var registryKey = Registry.LocalMachine.OpenSubKey(RegistryLocation);
            LookForKeyValueInRegistry(registryKey);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to check registries when enabling enterprise.roots");
            _crashReporting.SendException(e);
        }
    }

    private void LookForKeyValueInRegistry(RegistryKey? key)
    {
        if (key == null)
        {
            return;
        }

        var subKeyNames = key.GetSubKeyNames();
        foreach (var subKeyName in subKeyNames)
        {
            var subKey = key.OpenSubKey(subKeyName);
            if (subKey != null)
            {
                var installLocation = Convert.ToString(subKey.GetValue(InstallDirectoryKey)) ?? string.Empty;
                var pathToExe = Convert.ToString(subKey.GetValue(PathToExeKey)) ?? string.Empty;
                // A subkey counts only when it has a non-empty install directory not yet listed
                // and a PathToExe containing "firefox.exe", matched case-sensitively.
                if (!string.IsNullOrEmpty(installLocation) &&
                    !_pathsToFirefoxDirectories.Contains(installLocation) &&
                    pathToExe.Contains(FirefoxExeName)
                   )
                {
                    _pathsToFirefoxDirectories.Add(installLocation);
                }
            }

            // Recurses depth-first into every subkey, so nested version keys are searched too; a
            // null subkey returns immediately.
            LookForKeyValueInRegistry(subKey);
        }
    }

    private static bool IsSymbolicLink(string path)
    {
        var pathInfo = new FileInfo(path);
        // The ReparsePoint attribute is set for symbolic links and junctions alike.
        return pathInfo.Attributes.HasFlag(FileAttributes.ReparsePoint);
    }
}
