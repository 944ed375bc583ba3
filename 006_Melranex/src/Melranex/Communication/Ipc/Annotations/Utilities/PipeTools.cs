using System;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    public static class PipeTools
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(IntPtr pipe, out uint clientProcessId);

        private const int SolSocket = 1;
        private const int SoPeerCred = 17;

        /// <summary>
        /// Process id of the client connected to the server pipe, 0 when unknown. On Unix the
        /// pipe is a Unix domain socket and the id comes from its peer credentials.
        /// </summary>
        public static int GetNamedPipeClientProcessId(NamedPipeServerStream pipeStream)
        {
            var handle = pipeStream.SafePipeHandle.DangerousGetHandle();
            if (OperatingSystem.IsWindows())
            {
                return GetNamedPipeClientProcessId(handle, out var pid) ? (int)pid : 0;
            }
            using var socket = new Socket(new SafeSocketHandle(handle, false));
            var credentials = new byte[12];
            return socket.GetRawSocketOption(SolSocket, SoPeerCred, credentials) >= 4 ? BitConverter.ToInt32(credentials, 0) : 0;
        }
    }
}
