/*
 * Turns an object into a compact Base64 string and back: UTF-8 JSON is gzipped and prefixed with
 * the uncompressed length as a 4-byte integer. DecompressObject reads that prefix to size its
 * output buffer, then inflates the rest and deserializes it as JSON.
 */
using System.IO;
using System.IO.Compression;
using System.Text.Json;

namespace LorbeRel.Core.Tools;

public static class ObjectCompressor
{
    public static string CompressObject(object objectToSerialize)
    {
        var jsonString = JsonSerializer.SerializeToUtf8Bytes(objectToSerialize);
        
        var memoryStream = new MemoryStream();
        // leaveOpen is true so the MemoryStream stays readable after the gzip stream is disposed,
        // and disposing it writes the final compressed block first.
        using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
        {
            gzipStream.Write(jsonString, 0, jsonString.Length);
        }

        memoryStream.Position = 0;

        var compressedBytes = new byte[memoryStream.Length];
        memoryStream.Read(compressedBytes, 0, compressedBytes.Length);

        // For example, 1000 bytes of JSON compressing to 300 bytes gives a 304-byte array and a
        // 408-character Base64 string.
        var combinedBytes = new byte[compressedBytes.Length + 4];
        Buffer.BlockCopy(compressedBytes, 0, combinedBytes, 4, compressedBytes.Length);
        // BitConverter uses the machine's byte order, which both methods share, so a string is
        // read back with the same layout it was written with on that machine.
        Buffer.BlockCopy(BitConverter.GetBytes(jsonString.Length), 0, combinedBytes, 0, 4);
        
        return Convert.ToBase64String(combinedBytes);
    }

    public static T? DecompressObject<T>(string compressedText)
    {
        byte[] gZippedBytes = Convert.FromBase64String(compressedText);
        
        using var memoryStream = new MemoryStream();
        
        // Skips the 4-byte length prefix so only the gzip data is decompressed.
        memoryStream.Write(gZippedBytes, 4, gZippedBytes.Length - 4);
        var originalSizeBufferBytes = BitConverter.ToInt32(gZippedBytes, 0);
        
        var originalJsonBuffer = new byte[originalSizeBufferBytes];

        memoryStream.Position = 0;
        using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
        {
            int totalRead = 0;
            // Read can return fewer bytes than asked for, so reading repeats until the stored
            // length is filled or the stream ends.
            while (totalRead < originalJsonBuffer.Length)
            {
                int read = gzipStream.Read(originalJsonBuffer, totalRead, originalJsonBuffer.Length - totalRead);
                // If the stream ends early, the rest of the buffer stays zero and is still passed
                // to the deserializer.
                if (read == 0)
                {
                    break;
                }
                totalRead += read;
            }
        }

        var deserializeObject = JsonSerializer.Deserialize<T>(originalJsonBuffer);
        return deserializeObject;
    }
}
