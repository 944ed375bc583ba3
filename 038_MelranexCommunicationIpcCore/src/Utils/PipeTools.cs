using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher;

namespace Melranex.Communication.Ipc.Core.Utils
{
    /// <summary>
    /// Finds named pipes whose name matches a pattern, and the processes at either end of a pipe.
    /// On Unix a pipe is a Unix domain socket and process ids come from its peer credentials.
    /// </summary>
    public static class PipeTools
    {
        private const int ConnectTimeoutMilliseconds = 1000;
        private const int SolSocket = 1;
        private const int SoPeerCred = 17;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeServerProcessId(IntPtr pipe, out uint serverProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(IntPtr pipe, out uint clientProcessId);

        /// <summary>
        /// Process id of the client connected to the server pipe, 0 when unknown.
        /// </summary>
        public static int GetNamedPipeClientProcessId(NamedPipeServerStream pipeStream)
        {
            var handle = pipeStream.SafePipeHandle.DangerousGetHandle();
            if (OperatingSystem.IsWindows())
            {
                return GetNamedPipeClientProcessId(handle, out var pid) ? (int)pid : 0;
            }

            return GetPeerProcessId(handle);
        }

        /// <summary>
        /// Names of the local pipes matching the whole regular expression pattern, case-insensitive.
        /// </summary>
        public static IEnumerable<string> GetPipes(string pattern)
        {
            var regex = new Regex("^(?:" + pattern + ")$", RegexOptions.IgnoreCase);
            return PipesIterator.GetAllPipes(@"\\.\pipe\").Where(p => regex.IsMatch(p)).ToList();
        }

        /// <summary>
        /// Connects to the pipe and asks for its server's process id; 0 when that can't be done.
        /// </summary>
        public static int GetNamedPipeServerProcessId(string serverName, string pipeName)
        {
            try
            {
                using var client = new NamedPipeClientStream(serverName, pipeName, PipeDirection.InOut);
                client.Connect(ConnectTimeoutMilliseconds);
                var handle = client.SafePipeHandle.DangerousGetHandle();
                if (OperatingSystem.IsWindows())
                {
                    return GetNamedPipeServerProcessId(handle, out var pid) ? (int)pid : 0;
                }

                return GetPeerProcessId(handle);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static int GetPeerProcessId(IntPtr handle)
        {
            using var socket = new Socket(new SafeSocketHandle(handle, false));
            var credentials = new byte[12];
            return socket.GetRawSocketOption(SolSocket, SoPeerCred, credentials) >= 4 ? BitConverter.ToInt32(credentials, 0) : 0;
        }
    }
}
