using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Liberation.OS.Processing
{
    /// <summary>
    /// Runs a process to its end and collects its output; a run longer than TimeOut is killed and
    /// reported with a TimeoutException.
    /// </summary>
    public class ProcessStarter
    {
        public TimeSpan TimeOut { get; set; } = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Runs a command hidden. An elevated run goes through the shell's "runas" verb, which
        /// can't capture output, so only its exit code comes back.
        /// </summary>
        public ExecutionInfo Cmd(string fileName, bool asAdmin, string arguments)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
            if (asAdmin)
            {
                startInfo.UseShellExecute = true;
                startInfo.Verb = "runas";
            }
            return Start(startInfo);
        }

        public ExecutionInfo Start(ProcessStartInfo startInfo)
        {
            var capture = !startInfo.UseShellExecute;
            startInfo.RedirectStandardOutput = capture;
            startInfo.RedirectStandardError = capture;

            using var process = new Process { StartInfo = startInfo };
            try
            {
                process.Start();
            }
            catch (Win32Exception e)
            {
                return new ExecutionInfo(null, string.Empty, e.Message);
            }

            var output = capture ? process.StandardOutput.ReadToEndAsync() : null;
            var errorOutput = capture ? process.StandardError.ReadToEndAsync() : null;
            if (!process.WaitForExit((int)TimeOut.TotalMilliseconds))
            {
                process.Kill(true);
                throw new TimeoutException($"{startInfo.FileName} {startInfo.Arguments} did not end within {TimeOut}");
            }

            return new ExecutionInfo(process.ExitCode, output?.Result ?? string.Empty, errorOutput?.Result ?? string.Empty);
        }
    }
}
