/*
 * Holds one TCP connection to the management port, with a reader and a writer over the same
 * network stream. Connect replaces any earlier connection. WriteLine and ReadLine throw
 * InvalidOperationException until Connect succeeds. Disconnect disposes everything and resets the
 * fields.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Management.Interfaces;

namespace Liberation.Vpn.OpenVpn.Management
{
    /// <summary>
    /// The plain TCP connection to the management interface: ASCII lines, one command or
    /// notification each.
    /// </summary>
    public sealed class TcpManagementClient : IManagementStream
    {
        private TcpClient _client;
        private StreamReader _reader;
        private StreamWriter _writer;

        public async Task Connect(string host, ManagementPortGenerator port)
        {
            // Any previous connection is dropped first, so calling Connect twice does not leave an
            // old socket open.
            Disconnect();
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(host, int.Parse(port.ToString()));
            }
            catch
            {
                // A failed connect disposes the new client and rethrows with the fields still
                // null, so the retrying wrapper can try again.
                client.Dispose();
                throw;
            }

            var stream = client.GetStream();
            _client = client;
            _reader = new StreamReader(stream, Encoding.UTF8);
            // No byte order mark, \n line endings and AutoFlush mean each command goes out at once
            // as a bare line, with no explicit flush.
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        public async Task WriteLine(string message)
        {
            var writer = _writer ?? throw new InvalidOperationException("Management interface is not connected");
            await writer.WriteLineAsync(message);
        }

        /// <summary>
        /// Null once the process closes the connection.
        /// </summary>
        public async Task<string> ReadLine(CancellationToken cancellationToken)
        {
            var reader = _reader ?? throw new InvalidOperationException("Management interface is not connected");
            return await reader.ReadLineAsync(cancellationToken);
        }

        public void Disconnect()
        {
            _reader?.Dispose();
            _writer?.Dispose();
            _client?.Dispose();
            _reader = null;
            _writer = null;
            _client = null;
        }
    }
}
