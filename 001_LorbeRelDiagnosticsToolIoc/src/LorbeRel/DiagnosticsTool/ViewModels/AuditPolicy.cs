using System;
using System.IO;
using Liberation.OS.Processing;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Switches Windows' auditing of the filtering platform's dropped packets and connections through auditpol, run elevated
/// (as the network flush runs its administrator commands), so that the Security event log records what Windows' firewall
/// blocked or let through; the command's result goes to the tool's log.
/// </summary>
internal static class AuditPolicy
{
    public static void Set(bool enabled, ILogger logger)
    {
        var setting = enabled ? "enable" : "disable";
        var arguments = $"/set /subcategory:\"Filtering Platform Packet Drop\",\"Filtering Platform Connection\" /success:{setting} /failure:{setting}";
        logger.LogInformation("Running auditpol {Arguments}", arguments);
        try
        {
            var result = new ProcessStarter().Cmd(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "auditpol.exe"), true, arguments);
            logger.Log(result.Succeeded ? LogLevel.Information : LogLevel.Error, "auditpol ended with exit code {ExitCode}: {Output} {Error}",
                result.ExitCode, result.Output, result.ErrorOutput);
        }
        catch (TimeoutException e)
        {
            logger.LogError(e, "auditpol did not end");
        }
    }
}
