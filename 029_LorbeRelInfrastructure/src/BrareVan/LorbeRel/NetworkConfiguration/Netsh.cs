using System;
using Liberation.OS.Processing;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration
{
    /// <summary>
    /// Runs one netsh command and turns its exit code and error output into an ErrorMessage.
    /// </summary>
    internal static class Netsh
    {
        public static ErrorMessage Run(string arguments)
        {
            var processStarter = new ProcessStarter { TimeOut = TimeSpan.FromSeconds(15) };
            var result = processStarter.Cmd("netsh.exe", true, arguments);
            return result.Succeeded
                ? ErrorMessage.Ok
                : new ErrorMessage($"netsh {arguments} failed ({result.ExitCode}): {result.ErrorOutput}", ErrorCode.CommandExecutionError);
        }
    }
}
