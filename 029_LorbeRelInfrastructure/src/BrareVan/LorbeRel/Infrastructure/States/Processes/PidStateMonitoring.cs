using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using LorbeRel.Service.Contracts.States;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes;

/// <summary>
/// Each process of the suite records its process id in the state registry under "pid!.&lt;short
/// name&gt;" (the key form of VpnServiceStateKeys.PidServiceName). A watched process counts as
/// running while the process of its recorded id is alive or, when it has recorded none, while a
/// process of its executable name runs.
/// </summary>
public sealed class PidStateMonitoring : IPidStateMonitoring
{
    private const string PidKeyPrefix = "pid!.";

    /// <summary>
    /// The executable names (without ".exe") of the processes watched by short name.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string> ProcessNames = new Dictionary<string, string>
    {
        [VpnServiceStateKeys.ServiceShortName] = "lorberel-service",
        [VpnServiceStateKeys.ThreadProtectionShortName] = "dravirel-threatprotection-service",
    };

    private readonly IStateRegistry _stateRegistry;
    private string? _ownShortName;

    public PidStateMonitoring(IStateRegistry stateRegistry)
    {
        _stateRegistry = stateRegistry;
    }

    public bool IsAppRunning(string shortName)
    {
        if (shortName == _ownShortName)
        {
            return true;
        }

        if (int.TryParse(_stateRegistry.Get(PidKeyPrefix + shortName), NumberStyles.Integer, CultureInfo.InvariantCulture, out var pid))
        {
            return IsAlive(pid);
        }

        return ProcessNames.TryGetValue(shortName, out var processName) && IsRunning(processName);
    }

    public void SetAppShortName(string shortName, string[] watchedShortNames)
    {
        _ownShortName = shortName;
        _stateRegistry.Set(PidKeyPrefix + shortName, Environment.ProcessId.ToString(CultureInfo.InvariantCulture));
    }

    private static bool IsAlive(int pid)
    {
        try
        {
            using var process = Process.GetProcessById(pid);
            return !process.HasExited;
        }
        catch (ArgumentException)
        {
            return false;
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }

    private static bool IsRunning(string processName)
    {
        var processes = Process.GetProcessesByName(processName);
        foreach (var process in processes)
        {
            process.Dispose();
        }

        return processes.Length > 0;
    }
}
