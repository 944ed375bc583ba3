/*
 * Supplies the managed callbacks that are handed to the native library for logging, state changes
 * and endpoint updates, and turns them into .NET events. The logger callback scans each message
 * for known handshake failures to raise VpnReconnectOnErrorOccurred, and every message is trimmed,
 * logged and queued in MessagesQueue. The state callback stores the last status and filters which
 * statuses raise ValsaliaStatusChanged. The endpoint callback copies native key strings, frees
 * them and raises EndpointChanged. The delegates are kept in get-only properties, so they stay
 * referenced while this instance lives.
 */
using Liberation.Vpn.ValsaLia.WinTun.Logging;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;
using Liberation.Shared;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    internal class ValsaLiaCallbacks
    {
        private readonly ILog _loggerValsaLia = LogProvider.GetLogger("ValsaLia");
        private int _previousStatus;

        /// <summary>
        /// Substrings matched against each native log line; the logger callback maps each one to a
        /// VpnReconnectErrorType.
        /// </summary>
        private readonly string[] _knownValsaLiaCallbackErrors =
        {
            "Failed to send handshake initiation write udp4",
            "Handshake did not complete after 6 attempts, giving up"
        };

        public FixedQueue<string> MessagesQueue { get; } = new FixedQueue<string>(50);

     
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EndpointDelegate(IntPtr keys, int length);

        public EndpointDelegate EndpointCallback { get; }

        public event EventHandler<string[]> EndpointChanged;

        public ValsaLiaCallbacks()
        {
            LoggerCallback += (type, text) =>
            {
                // FirstOrDefault with text.Contains returns the first known phrase found in the
                // message, or null when none matches.
                var errorString = _knownValsaLiaCallbackErrors.FirstOrDefault(text.Contains);

                if (!string.IsNullOrEmpty(errorString))
                {
                    // NetworkUnreachable is the fallback when a matched phrase has no branch
                    // below.
                    var error = VpnReconnectErrorType.NetworkUnreachable;

                    if (errorString.Equals("Failed to send handshake initiation write udp4"))
                    {
                        error = VpnReconnectErrorType.SendHandshakeInitiationUdp;
                    }
                    else if (errorString.Equals("Handshake did not complete after 6 attempts, giving up"))
                    {
                        error = VpnReconnectErrorType.HandshakeDidNotComplete;
                    }

                    VpnReconnectOnErrorOccurred?.Invoke(this,
                        new VpnReconnectOnErrorOccurredEventArgs(errorString, error));
                }

                // Every native line is logged and queued, whether or not a reconnect error was
                // raised.
                Log("ValsaLia: " + text);
            };

            StateChangedEventCallback += (key, status) =>
            {
                _previousStatus = status;
                Log($"ValsaLia state: {status}");

                if (ShouldRaiseStatusEvent(status))
                {
                    ValsaliaStatusChanged?.Invoke(this, status);
                }
            };

            // keys points to an array of length native pointers, each pointing to a nul-terminated
            // UTF-8 key. Each string, and then the array itself, is released here with FreeHGlobal
            // once copied.
            EndpointCallback += (keys, length) =>
            {
                _loggerValsaLia.Info($"Array length: {length}");

                var writtenBytes = new IntPtr[length];

                // Copies the pointer array so each entry can be read and freed one by one.
                Marshal.Copy(keys, writtenBytes, 0, length);

                var publicKeys = new string[length];

                for (var i = 0; i < writtenBytes.Length; i++)
                {
                    _loggerValsaLia.Info($"Freeing: {i}");

                    var key = PtrToStringUtf8(writtenBytes[i]);
                    publicKeys[i] = key;
                    Marshal.FreeHGlobal(writtenBytes[i]);
                }

                Marshal.FreeHGlobal(keys);
                Array.ForEach(publicKeys, x => { _loggerValsaLia.Info($"Endpoints: {x}"); });

                // Raised only after all native memory is freed, so handlers receive managed
                // strings only.
                EndpointChanged?.Invoke(this, publicKeys);

                _loggerValsaLia.Info("Endpoints freed");
            };
        }

        private void Log(string logtext, int logLevel = 1)
        {
            // Strips trailing newline characters before the text goes to both the log and
            // MessagesQueue.
            var trimmedText = logtext.TrimEnd(Environment.NewLine.ToCharArray());
            _loggerValsaLia.Log(GetLogLevel(logLevel), () => trimmedText);
            MessagesQueue.Enqueue(trimmedText);
        }

        /// <summary>
        /// Maps 1 to Info, 2 to Error and any other value to Debug.
        /// </summary>
        private LogLevel GetLogLevel(int logLevel)
        {
            switch (logLevel)
            {
                case 1:
                    return LogLevel.Info;
                case 2:
                    return LogLevel.Error;
                default:
                    return LogLevel.Debug;
            }
        }

        /// <summary>
        /// Returns false for the connected state 5, and for 2 when the stored previous status is 5;
        /// any other status returns true. For example, status 3 raises the event.
        /// </summary>
        private bool ShouldRaiseStatusEvent(int status)
        {
            const int CONNECTED_STATE = 5;
            const int CONNECTING_STATE = 2;
            return !(status == CONNECTED_STATE || (status == CONNECTING_STATE && _previousStatus == CONNECTED_STATE));
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LoggerDelegate(int type, string logText);

        public LoggerDelegate LoggerCallback { get; }

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StateChangedDelegate(IntPtr key, int status);

        public StateChangedDelegate StateChangedEventCallback { get; }

        public event EventHandler<int> ValsaliaStatusChanged;

        /// <summary>
        /// Same decoding as ValsaLiaBase.PtrToStringUtf8, kept static here so the endpoint callback
        /// needs no ValsaLiaBase.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }

            var i = 0;

            while (Marshal.ReadByte(ptr, i) != 0)
            {
                i += 1; //get count
            }

            if (i == 0) return string.Empty;
            // 將 native 記憶體複製到 managed 陣列
            var rawBytes = new byte[i];

            Marshal.Copy(ptr, rawBytes, 0, i);

            return System.Text.Encoding.UTF8.GetString(rawBytes);
        }
    }
}
