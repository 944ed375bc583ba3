/*
 * Opens web addresses and starts processes, returning the Process, or a nullable exit code for the
 * waiting variants.
 */
using System;
using System.Diagnostics;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.Shell;

public interface IProcessLauncher
{
    void LaunchWebAddress(string url);

    Process? ShellExecute(string path, string args, ShellExecuteVerb verb);

    Process? Launch(string path, string args);

    Process? Launch(ProcessStartInfo processStartInfo);

    int? LaunchAndWait(string path, string args);

    /// <summary>
    /// Only this overload takes a timeout, while the path-and-args form waits without one.
    /// </summary>
    int? LaunchAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout);
}
