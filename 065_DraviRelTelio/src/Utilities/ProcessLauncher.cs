/*
 * Runs an external program synchronously, captures its standard output and error, and returns both
 * cleaned of blank lines together with the exit code in a CommandRunnerResult.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DraviRel.Telio.Entities.Commands;

namespace DraviRel.Telio.Utilities
{
    internal static class ProcessLauncher
    {
        /// <summary>
        /// Splits on CRLF only, trims each row and drops empty ones, then rejoins with
        /// Environment.NewLine; e.g. " a \r\n\r\n b " becomes "a" and "b" on two lines.
        /// </summary>
        private static string TrimmedSplit(string output)
        {
            var trimmed = (from row in output.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries)
                           select row.Trim()
                           into row
                           where row.Length > 0
                           select row).ToArray();

            var asString = String.Join(Environment.NewLine, trimmed);

            return String.IsNullOrWhiteSpace(asString) ? String.Empty : asString;
        }

        public static CommandRunnerResult Run(string programName, string arguments)
        {
            // Redirecting standard output and error requires UseShellExecute to be false.
            var proc = new Process
            {
                StartInfo = new ProcessStartInfo(programName, arguments)
                {
                    CreateNoWindow = false,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            proc.Start();
            // Both streams are read asynchronously before WaitForExit so a full pipe cannot stall
            // the child while the parent waits.
            var outputTask = proc.StandardOutput.ReadToEndAsync();
            var errorTask = proc.StandardError.ReadToEndAsync();
            proc.WaitForExit();

            var output = TrimmedSplit(outputTask.Result);
            var error = TrimmedSplit(errorTask.Result);
            return new CommandRunnerResult(programName, arguments, proc.ExitCode, output, error);
        }
    }
}
