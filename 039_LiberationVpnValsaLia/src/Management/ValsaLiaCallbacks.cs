/*
 * Builds the three managed callbacks the native library receives as function pointers: logging,
 * state changes and endpoint changes. Each log line is trimmed, written to the "ValsaLia" logger
 * and kept in a queue of at most 50 entries. A line that contains one of two known handshake
 * failures also raises VpnReconnectOnErrorOccurred with a matching error type. State callbacks
 * store the latest status and raise ValsaliaStatusChanged for statuses that pass a filter. The
 * delegates sit in get-only properties, so the same instances stay referenced as long as this
 * object is.
 */
using Liberation.Vpn.ValsaLia.Extensions;
using Liberation.Vpn.ValsaLia.Logging;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#nullable disable
namespace Liberation.Vpn.ValsaLia.Management
{
    internal class ValsaLiaCallbacks
    {
        public EndpointDelegate EndpointCallback { get; }

        public LoggerDelegate LoggerCallback { get; }

        public StateChangedDelegate StateChangedEventCallback { get; }

        public event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurred;
        public event EventHandler<int> ValsaliaStatusChanged;

        private readonly ILog _loggerValsaLia = LogProvider.GetLogger("ValsaLia");
        private int _previousStatus;

        /// <summary>
        /// Holds the most recent log lines, with a capacity of 50; ValsaLiaConnector exposes this
        /// queue as its MessagesQueue.
        /// </summary>
        public FixedQueue<string> MessagesQueue { get; } = new(50);

        /// <summary>
        /// Substrings matched against each native log line; the first entry found in this order
        /// decides the reconnect error type.
        /// </summary>
        private readonly string[] _knownValsaLiaCallbackErrors =
        {
            "Failed to send handshake initiation write udp4",
            "Handshake did not complete after 6 attempts, giving up",
        };

        public ValsaLiaCallbacks()
        {
            LoggerCallback += (l, m) =>
            {
                // FirstOrDefault gives null when no entry occurs in the message, and in that case
                // the reconnect event is not raised.
                var knownValsaliaError = _knownValsaLiaCallbackErrors.FirstOrDefault(m.Contains);
                if (!string.IsNullOrEmpty(knownValsaliaError))
                {
                    var reconnectErrorType = VpnReconnectErrorType.Unknown;

                    if (knownValsaliaError.Equals(
                            "Failed to send handshake initiation write udp4"))
                    {
                        reconnectErrorType = VpnReconnectErrorType.UdpWriteFailed;
                    }
                    else if (knownValsaliaError.Equals(
                                 "Handshake did not complete after 6 attempts, giving up"))
                    {
                        reconnectErrorType = VpnReconnectErrorType.HandShakeFailed;
                    }

                    VpnReconnectOnErrorOccurred?.Invoke(this, new VpnReconnectOnErrorOccurredEventArgs(knownValsaliaError, reconnectErrorType));
                }

                // Every line is logged and queued, whether or not it matched a known error.
                Log("ValsaLia: " + m);
            };

            StateChangedEventCallback += (key, s) =>
            {
                _previousStatus = s;
                Log($"ValsaLia state: {s}");

                if (ShouldRaiseStatusEvent(s))
                {
                    ValsaliaStatusChanged?.Invoke(this, s);
                }
            };

            EndpointCallback += (keys, length) =>
            {
                // The endpoint data (keys and length) is not read; only the fact that endpoints
                // changed is logged.
                _loggerValsaLia.Info("Endpoints changed");
            };
        }

        private void Log(string logtext, int logLevel = (int)LogLevels.Info)
        {
            // Trailing CR and LF characters, as found in Environment.NewLine, are removed, so
            // lines from the native side do not end in blank lines in the log or the queue.
            var trimmedText = logtext.TrimEnd(Environment.NewLine.ToCharArray());
            _loggerValsaLia.Log(GetLogLevel(logLevel), () => { return trimmedText; });
            MessagesQueue.Enqueue(trimmedText);
        }

        /// <summary>
        /// Maps Info and Error to their matching levels; any other value becomes Debug.
        /// </summary>
        private LogLevel GetLogLevel(int logLevel)
        {
            switch (logLevel)
            {
                case (int)LogLevels.Info: return LogLevel.Info;
                case (int)LogLevels.Error: return LogLevel.Error;
                default: return LogLevel.Debug;
            }
        }

        /// <summary>
        /// A Disabled status is never forwarded to ValsaliaStatusChanged.
        /// </summary>
        private bool ShouldRaiseStatusEvent(int status)
        {
            // LookingForNetwork and Handshake statuses are randomly coming
            // on valsalia state restart. Then after this callback on restart is always
            // sending Disabled status. By omitting this status the client missed
            // transition from Disabled to Enabled.
            return status != (int)VpnStatus.Disabled
                   && !(status == (int)VpnStatus.Enabled && _previousStatus == (int)VpnStatus.Disabled);
        }

        /// <summary>
        /// Cdecl matches the calling convention declared for the native exports.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EndpointDelegate(IntPtr keys, int length);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LoggerDelegate(int type, string logText);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StateChangedDelegate(IntPtr key, int status);
    }
}
