/*
 * Starts openvpn without a shell or window, and stops it in steps. If the process has already
 * exited, nothing is done. Otherwise the service exit event is set on Windows, then the harness
 * waits up to ExitTimeout before killing the whole process tree.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management.Interfaces;

namespace Liberation.Vpn.OpenVpn.Management
{
    public sealed class OpenVpnProcessHarness : IOpenVpnProcessHarness
    {
        private static readonly TimeSpan ExitTimeout = TimeSpan.FromSeconds(5);

        public Process Start(string executablePath, string arguments)
        {
            return Process.Start(new ProcessStartInfo(executablePath, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            });
        }

        public async Task Stop(Process process, string serviceName)
        {
            if (process.HasExited)
            {
                return;
            }

            // openvpn started with --service watches this event and exits when it is set.
            if (OperatingSystem.IsWindows() && EventWaitHandle.TryOpenExisting(serviceName, out var exitEvent))
            {
                using (exitEvent)
                {
                    exitEvent.Set();
                }
            }

            // If the exit event is missing or has no effect, the wait runs the full five seconds
            // and Kill(true) ends openvpn together with its child processes.
            using var timeout = new CancellationTokenSource(ExitTimeout);
            try
            {
                await process.WaitForExitAsync(timeout.Token);
            }
            catch (OperationCanceledException)
            {
                process.Kill(true);
            }
        }
    }
}
