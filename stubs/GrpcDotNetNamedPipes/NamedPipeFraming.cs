// Stand-in for the GrpcDotNetNamedPipes package (not served by NuGet). One unary call per pipe
// connection: the client writes method name + request bytes, the server answers with
// status code + status detail + response bytes.
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GrpcDotNetNamedPipes
{
    internal static class NamedPipeFraming
    {
        public static async Task WriteAsync(Stream stream, int code, string text, byte[] payload, CancellationToken ct)
        {
            var textBytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms, Encoding.UTF8, true))
            {
                w.Write(code);
                w.Write(textBytes.Length);
                w.Write(textBytes);
                w.Write(payload.Length);
                w.Write(payload);
            }
            await stream.WriteAsync(ms.ToArray(), ct);
            await stream.FlushAsync(ct);
        }

        public static async Task<(int code, string text, byte[] payload)> ReadAsync(Stream stream, CancellationToken ct)
        {
            var code = await ReadIntAsync(stream, ct);
            var text = Encoding.UTF8.GetString(await ReadBytesAsync(stream, await ReadIntAsync(stream, ct), ct));
            var payload = await ReadBytesAsync(stream, await ReadIntAsync(stream, ct), ct);
            return (code, text, payload);
        }

        private static async Task<int> ReadIntAsync(Stream stream, CancellationToken ct) =>
            System.BitConverter.ToInt32(await ReadBytesAsync(stream, 4, ct), 0);

        private static async Task<byte[]> ReadBytesAsync(Stream stream, int count, CancellationToken ct)
        {
            var buffer = new byte[count];
            await stream.ReadExactlyAsync(buffer, ct);
            return buffer;
        }
    }
}
