/*
 * Runs one openvpn management session over an IManagementStream. Run stores the credentials,
 * connects, turns on state, log and byte-count notifications, and passes each line it reads to
 * Handle until the stream ends; it disconnects in a finally. Handle first asks the errors parser
 * whether the line is an error, then releases holds, answers password prompts and turns state and
 * byte-count lines into events. Log lines fill the queue that supplies every error's details. Stop
 * runs alongside Run and only asks the process to exit.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management.Interfaces;
using Liberation.Vpn.Utilities;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn.Management
{
    /// <summary>
    /// Speaks the management protocol: commands out, '>' notifications in.
    /// </summary>
    public sealed class ManagementInterfaceDriver : IManagementInterfaceDriver
    {
        private const int KeptLogLines = 50;
        private readonly IManagementStream _stream;
        private readonly IManagementStreamErrorsParser _errorsParser;
        /// <summary>
        /// Filled only by &gt;LOG lines; joined by newlines, its contents become the details of
        /// every error raised while reading.
        /// </summary>
        private readonly FixedQueue<string> _logLines = new FixedQueue<string>(KeptLogLines);
        private string _username;
        private string _password;

        public ManagementInterfaceDriver(IManagementStream managementStream, IManagementStreamErrorsParser errorsParser)
        {
            _stream = managementStream;
            _errorsParser = errorsParser;
        }

        public event Action<VpnState, AssignedIpInformation> StateChanged;
        public event Action<VpnManagerError> ErrorOccurred;
        public event Action<Bandwidth> BandwidthReceived;

        public async Task Run(string host, ManagementPortGenerator port, string username, string password, CancellationToken cancellationToken)
        {
            _username = username;
            _password = password;
            await _stream.Connect(host, port);
            try
            {
                await _stream.WriteLine("state on");
                await _stream.WriteLine("log on");
                await _stream.WriteLine("bytecount 1");

                string line;
                // A null line means the process closed the connection, and Run then returns
                // normally. Cancellation instead comes out of ReadLine as an exception. In both
                // cases the finally disconnects the stream.
                while ((line = await _stream.ReadLine(cancellationToken)) != null)
                {
                    await Handle(line);
                }
            }
            finally
            {
                _stream.Disconnect();
            }
        }

        public async Task Stop()
        {
            await _stream.WriteLine("signal SIGTERM");
        }

        private async Task Handle(string line)
        {
            // The error check comes first, so an error line is still handled below. For a >LOG
            // line the error's details are built before that line is queued, so they hold only
            // earlier lines.
            var error = _errorsParser.Parse(line);
            if (error.HasValue)
            {
                ErrorOccurred?.Invoke(new VpnManagerError(error.Value, Payload(line), string.Join(Environment.NewLine, _logLines.GetElements())));
            }

            if (line.StartsWith(">HOLD:", StringComparison.Ordinal))
            {
                await _stream.WriteLine("hold release");
            }
            else if (line.StartsWith(">PASSWORD:Need '", StringComparison.Ordinal) && line.EndsWith("username/password", StringComparison.Ordinal))
            {
                // >PASSWORD:Need 'Auth' username/password
                var start = ">PASSWORD:Need '".Length;
                // For ">PASSWORD:Need 'Auth' username/password", start is 16 and the closing quote
                // is at index 20, so realm is "Auth".
                var realm = line.Substring(start, line.IndexOf('\'', start) - start);
                await _stream.WriteLine($"username \"{realm}\" {Quote(_username)}");
                await _stream.WriteLine($"password \"{realm}\" {Quote(_password)}");
            }
            else if (line.StartsWith(">STATE:", StringComparison.Ordinal))
            {
                // >STATE:time,name,description,local ip,remote ip,remote port,local address,local port,local ipv6
                var fields = Payload(line).Split(',');
                if (fields.Length > 1)
                {
                    // For ">STATE:t,CONNECTED,SUCCESS,..." fields[1] is CONNECTED, so the state is
                    // Connected and the addresses are parsed. For any other state the IP
                    // information is null.
                    StateChanged?.Invoke(State(fields[1]), fields[1] == "CONNECTED" ? AssignedIp(fields) : null);
                }
            }
            else if (line.StartsWith(">BYTECOUNT:", StringComparison.Ordinal))
            {
                var fields = Payload(line).Split(',');
                // Both counts must parse: ">BYTECOUNT:1024,2048" gives 1024 received and 2048
                // sent, and any other shape is dropped without an event.
                if (fields.Length == 2 && long.TryParse(fields[0], out var received) && long.TryParse(fields[1], out var sent))
                {
                    BandwidthReceived?.Invoke(new Bandwidth { BytesReceived = received, BytesSent = sent });
                }
            }
            else if (line.StartsWith(">LOG:", StringComparison.Ordinal))
            {
                _logLines.Enqueue(Payload(line));
            }
        }

        /// <summary>
        /// Every state name other than the three listed maps to Connecting.
        /// </summary>
        private static VpnState State(string name) => name switch
        {
            "CONNECTED" => VpnState.Connected,
            "RECONNECTING" => VpnState.Reconnecting,
            "EXITING" => VpnState.Disconnecting,
            _ => VpnState.Connecting
        };

        private static AssignedIpInformation AssignedIp(string[] fields)
        {
            IPAddress ipv4 = null, ipv6 = null;
            if (fields.Length > 3)
            {
                IPAddress.TryParse(fields[3], out ipv4);
            }

            if (fields.Length > 8)
            {
                IPAddress.TryParse(fields[8], out ipv6);
            }

            return new AssignedIpInformation(ipv4, ipv6);
        }

        /// <summary>
        /// Returns everything after the first colon, so "&gt;LOG:1,W,text" gives "1,W,text". A line
        /// with no colon comes back whole, because IndexOf returns -1 and the start becomes 0.
        /// </summary>
        private static string Payload(string line) => line.Substring(line.IndexOf(':') + 1);

        // The management interface reads backslash and double quote escaped inside quotes.
        private static string Quote(string value) =>
            "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
