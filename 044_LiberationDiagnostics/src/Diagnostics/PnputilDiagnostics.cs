/*
 * Runs pnputil.exe from the system directory, unelevated and with a two-minute timeout, and
 * returns its output as text entries. The constructor flag chooses between the full '-e'
 * enumeration and the network-class device listing with ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.OS.Processing;

namespace Liberation.Diagnostics.Diagnostics
{
    public class PnputilDiagnostics : IDiagnostics
    {
        private readonly bool _fullInformation;

        public PnputilDiagnostics(bool fullInformation)
        {
            _fullInformation = fullInformation;
        }


        public async Task<IEnumerable<string>> Output()
        {
            const string interfaceInfoCommand = @"-enum-devices -Class Net -ids";
            const string fullInfo = @"-e";
            var info = _fullInformation ? fullInfo : interfaceInfoCommand;
            var searchPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            return ExecuteWithLog(searchPath + @"\pnputil.exe", false, info);
        }

        private IEnumerable<string> ExecuteWithLog(string command, bool elevated, string args)
        {
            var info = new ProcessStarter { TimeOut = TimeSpan.FromMinutes(2) }.Cmd(command, elevated, args);
            // Without an exit code there is no result to report, so one failure line replaces all
            // output.
            if (!info.ExitCode.HasValue)
            {
                yield return "Failed to execute " + command + " " + args;
                yield break;
            }

            yield return info.Output;

            // On failure the entries run: standard output, the 'ERROR OUTPUT: ' marker, error
            // output, exit code. On success, the possibly empty error output still follows the
            // standard output.
            if (!info.Succeeded)
                yield return "ERROR OUTPUT: ";

            yield return info.ErrorOutput;

            if (!info.Succeeded)
                yield return $"Exit code: {info.ExitCode}";
        }
    }
}
