/*
 * Starts tapctl.exe hidden, captures its standard output and error, and waits up to a minute for
 * it to exit. List builds on Run and parses a list command's output into a map of adapter ids to
 * names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Melranex.Utils.Drivers.TapDriver
{
    /// <summary>
    /// Runs OpenVPN's tapctl.exe, which lists, creates and deletes adapters of one hardware id.
    /// </summary>
    public static class TapCtl
    {
        private const int TimeoutMilliseconds = 60000;

        public static TapCtlRunResult Run(string tapctlPath, string arguments)
        {
            using (var p = new Process())
            {
                p.StartInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = tapctlPath,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };

                p.Start();
                // Both streams are drained asynchronously before waiting, so the child cannot
                // stall on a full output pipe while this thread waits for it.
                var output = p.StandardOutput.ReadToEndAsync();
                var error = p.StandardError.ReadToEndAsync();
                if (!p.WaitForExit(TimeoutMilliseconds))
                {
                    // A timeout is reported as exit code -1 with a message in the error text.
                    return new TapCtlRunResult(-1, string.Empty, "tapctl did not finish in time");
                }

                return new TapCtlRunResult(p.ExitCode, output.Result, error.Result);
            }
        }

        /// <summary>
        /// "tapctl list" prints one adapter a line as "{GUID}&lt;tab&gt;Name"; the result maps the
        /// GUID (without braces) to the adapter name.
        /// </summary>
        public static Dictionary<string, string> List(string tapctlPath, string hardwareId)
        {
            var interfaces = new Dictionary<string, string>();
            var result = Run(tapctlPath, $"list --hwid \"{hardwareId}\"");
            if (!result.Success)
            {
                return interfaces;
            }

            foreach (var line in result.Output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = line.Split(new[] { '\t' }, 2);
                // Lines without a tab, or whose first field is not a GUID, such as headers, are
                // skipped.
                if (parts.Length == 2 && Guid.TryParse(parts[0].Trim(), out var id))
                {
                    // Guid.ToString writes lower case, so keys are lower case whatever tapctl
                    // prints; a repeated GUID keeps its last name.
                    interfaces[id.ToString()] = parts[1].Trim();
                }
            }

            return interfaces;
        }
    }
}
