// Stand-in for the GuerrillaNtp package (not served here): an SNTP client with only the members the
// project calls. It sends one real SNTP (RFC 4330) request over UDP and reads the server's clock.
using System;
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GuerrillaNtp
{
    public class NtpClient
    {
        public const int DefaultPort = 123;

        private readonly string _host;
        private readonly int _port;
        private readonly TimeSpan _timeout;

        public NtpClient(string host, TimeSpan? timeout = null, int port = DefaultPort)
        {
            _host = host;
            _port = port;
            _timeout = timeout ?? TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Queries the server once; throws on a network error or timeout.
        /// </summary>
        public async Task<NtpClock> QueryAsync(CancellationToken token = default)
        {
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(token);
            timeoutSource.CancelAfter(_timeout);

            using var socket = new UdpClient();
            socket.Connect(_host, _port);

            var request = new byte[48];
            // Leap indicator 0, version 4, mode 3 (client).
            request[0] = 0x23;
            var originate = DateTimeOffset.UtcNow;
            WriteTimestamp(request, 40, originate);

            await socket.SendAsync(request, timeoutSource.Token).ConfigureAwait(false);
            var result = await socket.ReceiveAsync(timeoutSource.Token).ConfigureAwait(false);
            var destination = DateTimeOffset.UtcNow;

            return NtpClock.FromResponse(result.Buffer, originate, destination);
        }

        private static void WriteTimestamp(byte[] buffer, int offset, DateTimeOffset time)
        {
            var ticks = (time.UtcDateTime - NtpClock.Epoch).Ticks;
            var seconds = (uint)(ticks / TimeSpan.TicksPerSecond);
            var fraction = (uint)((ticks % TimeSpan.TicksPerSecond) * 0x100000000L / TimeSpan.TicksPerSecond);
            BinaryPrimitives.WriteUInt32BigEndian(buffer.AsSpan(offset), seconds);
            BinaryPrimitives.WriteUInt32BigEndian(buffer.AsSpan(offset + 4), fraction);
        }
    }

    /// <summary>
    /// The local clock corrected by the offset measured against an NTP server.
    /// </summary>
    public class NtpClock
    {
        internal static readonly DateTime Epoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The uncorrected local clock, used when no server answered.
        /// </summary>
        public static readonly NtpClock LocalFallback = new NtpClock(TimeSpan.Zero, TimeSpan.Zero, false);

        private NtpClock(TimeSpan correctionOffset, TimeSpan roundTripTime, bool synchronized)
        {
            CorrectionOffset = correctionOffset;
            RoundTripTime = roundTripTime;
            Synchronized = synchronized;
        }

        /// <summary>
        /// What to add to the local clock to get the server's time.
        /// </summary>
        public TimeSpan CorrectionOffset { get; }

        public TimeSpan RoundTripTime { get; }

        /// <summary>
        /// False when the server reported an unsynchronized clock (leap alarm or stratum 0).
        /// </summary>
        public bool Synchronized { get; }

        public DateTimeOffset UtcNow => DateTimeOffset.UtcNow + CorrectionOffset;

        public DateTimeOffset Now => DateTimeOffset.Now + CorrectionOffset;

        internal static NtpClock FromResponse(byte[] response, DateTimeOffset originate, DateTimeOffset destination)
        {
            if (response.Length < 48)
            {
                throw new InvalidOperationException("The NTP reply is shorter than 48 bytes");
            }

            var leapIndicator = response[0] >> 6;
            var mode = response[0] & 0x07;
            var stratum = response[1];
            if (mode != 4 && mode != 5)
            {
                throw new InvalidOperationException("The NTP reply is not a server reply");
            }

            var receive = ReadTimestamp(response, 32);
            var transmit = ReadTimestamp(response, 40);
            // Standard SNTP offset and delay from the four timestamps.
            var offset = TimeSpan.FromTicks(((receive - originate).Ticks + (transmit - destination).Ticks) / 2);
            var roundTrip = (destination - originate) - (transmit - receive);
            var synchronized = leapIndicator != 3 && stratum != 0 && stratum < 16;

            return synchronized ? new NtpClock(offset, roundTrip, true) : new NtpClock(TimeSpan.Zero, roundTrip, false);
        }

        private static DateTimeOffset ReadTimestamp(byte[] buffer, int offset)
        {
            var seconds = BinaryPrimitives.ReadUInt32BigEndian(buffer.AsSpan(offset));
            var fraction = BinaryPrimitives.ReadUInt32BigEndian(buffer.AsSpan(offset + 4));
            var ticks = seconds * TimeSpan.TicksPerSecond + fraction * TimeSpan.TicksPerSecond / 0x100000000L;
            return new DateTimeOffset(Epoch.AddTicks(ticks));
        }
    }
}
