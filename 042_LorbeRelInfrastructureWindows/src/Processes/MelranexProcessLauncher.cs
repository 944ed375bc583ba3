/*
 * Every process start is gated on a signature check of the executable path. IsSigned runs first;
 * for any result other than kOk it logs and returns false, and the launch method then returns null
 * without starting anything. The waiting overloads return the exit code, or null when the check
 * failed, nothing started or the timeout passed.
 */
using System;
using System.Diagnostics;
using Melranex.Common.Validation.FileSigning;
using Melranex.Common.Validation.FileSigning.Enums;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Shell;

namespace LorbeRel.Infrastructure.Windows.Processes;

/// <summary>
/// Starts an executable only when its signature verifies; otherwise nothing is started and null is
/// returned.
/// </summary>
public class MelranexProcessLauncher(ILogger<MelranexProcessLauncher> logger) : IMelranexProcessLauncher
{
    public Process? ShellExecuteWithValidation(string path, string args, ShellExecuteVerb verb) =>
        IsSigned(path)
            ? Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = true, Verb = verb.GetDescription() })
            : null;

    public Process? LaunchWithValidation(string path, string args) =>
        IsSigned(path) ? Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = false }) : null;

    public int? LaunchWithValidationAndWait(string path, string args)
    {
        using var process = LaunchWithValidation(path, args);
        if (process == null)
        {
            return null;
        }

        // Blocks with no time limit until the child process exits.
        process.WaitForExit();
        return process.ExitCode;
    }

    public int? LaunchWithValidationAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout)
    {
        // Only FileName is checked; the arguments and the rest of the start info pass through
        // unchanged.
        if (!IsSigned(processStartInfo.FileName))
        {
            return null;
        }

        using var process = Process.Start(processStartInfo);
        // On timeout the process is left running, because disposing the handle does not end it.
        if (process == null || !process.WaitForExit(timeout))
        {
            return null;
        }

        return process.ExitCode;
    }

    private bool IsSigned(string path)
    {
        var result = FileSigningValidator.VerifyFileSignature(path);
        if (result != FileSignatureVerificationResult.kOk)
        {
            logger.LogWarning("Not starting {path}: its signature check gave {result}", path, result);
            return false;
        }

        return true;
    }
}
