using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Shared
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Returns a memory stream with an image the original
        /// stream is completely unrelated to this new one
        /// </summary>
        internal static async Task<Stream> CopyToMemory(this Stream stream)
        {
            // Copies from the source's current position. The source is neither rewound nor
            // disposed, and the caller owns the returned stream.
            var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            // Rewinds so the caller reads from the start, not from the end of the copied data.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }
    }
}
