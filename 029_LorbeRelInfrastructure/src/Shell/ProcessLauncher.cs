/*
 * Starts external processes and web links through System.Diagnostics.Process. Both Launch
 * overloads wrap Process.Start, log any exception and return null instead of throwing, and the
 * web-link and wait methods build on them. ShellExecute calls Process.Start directly, so its
 * exceptions reach the caller. The LaunchAndWait variants return the exit code, or null when
 * nothing started. The timeout overload also returns null when the process does not exit in time,
 * and it reports these cases through the error-report logger.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Shell;

namespace LorbeRel.Infrastructure.Shell;

public class ProcessLauncher : IProcessLauncher
{
    private readonly ILogger<ProcessLauncher> _logger;
    public ProcessLauncher(ILogger<ProcessLauncher> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// The Uri constructor throws for a malformed or relative string, and it runs before Launch's
    /// try block, so that exception reaches the caller.
    /// </summary>
    public void LaunchWebAddress(string url) => LaunchValidWeblink(new Uri(url));

    public void LaunchValidWeblink(Uri validUri)
    {
        _logger.LogDebug("Attempting to launch {URI}", validUri);
        // With shell execute on, the operating system opens the absolute URI with its default
        // handler.
        var processStartInfo = new ProcessStartInfo(validUri.AbsoluteUri) { UseShellExecute = true };
        // Launch returns null if starting failed, and Process.Start can also return null when no
        // new process is started.
        using var process = Launch(processStartInfo);
        _logger.LogDebug("Process started, process name: {processName}", TryGetProcessName(process));
    }

    public Process ShellExecute(string path, string args, ShellExecuteVerb verb)
    {
        return Process.Start(new ProcessStartInfo(path)
        {
            UseShellExecute = true,
            Verb = verb.GetDescription(),
            Arguments = args,
            WorkingDirectory = Path.GetDirectoryName(path) ?? string.Empty
        });
    }

    public Process? Launch(string path, string args)
    {
        try
        {
            return Process.Start(path, args);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to start '{Name}' process", path);
            return null;
        }
    }

    public Process? Launch(ProcessStartInfo processStartInfo)
    {
        try
        {
            return Process.Start(processStartInfo);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to start '{Name}' process", processStartInfo.FileName);
            return null;
        }
    }

    public int? LaunchAndWait(string path, string args)
    {
        using var process = Launch(path, args);
        // When Launch returned null, there is no wait and the method returns null.
        process?.WaitForExit();
        return process?.ExitCode;
    }

    public int? LaunchAndWait(ProcessStartInfo processStartInfo, TimeSpan timeout)
    {
        using var process = Launch(processStartInfo);
        return process is {} ? WaitForExitCode(process, processStartInfo, timeout) : ReportFailure(new InvalidOperationException($"Failed to start '{processStartInfo.FileName}' process."));
    }

    private int? WaitForExitCode(Process process, ProcessStartInfo processStartInfo, TimeSpan timeout)
    {
        // The timeout is converted to whole milliseconds, so 30 seconds becomes 30000. On timeout
        // the process is not stopped; only its handle is disposed by the caller.
        if (!process.WaitForExit((int)timeout.TotalMilliseconds))
        {
            return ReportFailure(new TimeoutException($"Process '{processStartInfo.FileName}' did not exit within {timeout}."));
        }
        return process.ExitCode;
    }

    private int? ReportFailure(Exception ex)
    {
        _logger.LogErrorReport(ex, ex.Message);
        return null;
    }

    private static string TryGetProcessName(Process? process)
    {
        try
        {
            // Reading ProcessName after the process has exited throws InvalidOperationException,
            // which is mapped to a placeholder text.
            return process?.ProcessName ?? "[process is null]";
        }
        catch (InvalidOperationException)
        {
            return "[process exited]";
        }
    }
}
