/*
 * Decorates another IManagementStream. Connect loops over the wrapped Connect, and the other three
 * members forward unchanged, so callers see one stream whose connect can wait for a port that is
 * not open yet.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management.Interfaces;

namespace Liberation.Vpn.OpenVpn.Management
{
    /// <summary>
    /// Retries the connect while the freshly started process has not opened its management port
    /// yet; other calls go straight through.
    /// </summary>
    public sealed class ResilientTcpManagementClient : IManagementStream
    {
        private const int ConnectAttempts = 20;
        private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(250);
        private readonly IManagementStream _decorated;

        public ResilientTcpManagementClient(IManagementStream managementStream)
        {
            _decorated = managementStream;
        }

        public async Task Connect(string host, ManagementPortGenerator port)
        {
            // With 20 attempts and 250 ms between them, openvpn gets about 4.75 s to open its
            // port. On the 20th failure the filter is false and that SocketException propagates.
            // Any other exception propagates at once.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    await _decorated.Connect(host, port);
                    return;
                }
                catch (SocketException) when (attempt < ConnectAttempts)
                {
                    await Task.Delay(RetryDelay);
                }
            }
        }

        public Task WriteLine(string message) => _decorated.WriteLine(message);

        public Task<string> ReadLine(CancellationToken cancellationToken) => _decorated.ReadLine(cancellationToken);

        public void Disconnect() => _decorated.Disconnect();
    }
}
