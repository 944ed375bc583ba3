/*
 * Runs netsh to list IPv4 interfaces and returns its output, using ProcessStarter with a 700 ms
 * TimeOut. Any exception becomes an error string instead of propagating.
 */
using Liberation.OS.Processing;
using System;
using System.Diagnostics;

namespace Liberation.Network
{
    public static class ReportingCommands
    {
        public static string GetNetworkInterfacesStatus()
        {
            try
            {
                var processName = @"netsh";
                var arguments = "interface ipv4 show interfaces";
                var outs = GetProgramOutput(processName, arguments);

                return outs;
            }
            catch (Exception ex)
            {
                return "Error while getting interfaces: " + ex.Message;
            }
        }

        private static string GetProgramOutput(string programName, string arguments)
        {
            var processRunner = new ProcessStarter { TimeOut = TimeSpan.FromMilliseconds(700) };
            var result = processRunner.Start(new ProcessStartInfo { FileName = programName, Arguments = arguments });
            return result.Output;
        }
    }
}
