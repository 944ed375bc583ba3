/*
 * Buffers the rest of a stream into a new MemoryStream, rewound to position zero so callers read
 * from the start; the caller owns and disposes it.
 */
using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    public static class StreamExtensions
    {
        internal static async Task<Stream> CopyToMemory(this Stream stream)
        {
            var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }
    }
}
