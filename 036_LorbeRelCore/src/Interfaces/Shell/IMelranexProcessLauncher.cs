/*
 * Launches processes with validation, by shell verb or by path and arguments, optionally waiting
 * for the exit code; results are nullable, so callers must handle a missing Process or exit code.
 */
using System;
using System.Diagnostics;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.Shell;

public interface IMelranexProcessLauncher
{
    Process? ShellExecuteWithValidation(string path, string args, ShellExecuteVerb verb);

    Process? LaunchWithValidation(string path, string args);

    int? LaunchWithValidationAndWait(string path, string args);

    /// <summary>
    /// Only this overload bounds the wait with a timeout.
    /// </summary>
    int? LaunchWithValidationAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout);
}
