/*
 * Server-side mirror of GzipClientInterceptor: it decompresses each incoming request payload and
 * compresses each outgoing response. Both ends of a channel need a gzip interceptor for payloads
 * to round-trip.
 */
using System.Collections.Generic;
using System.IO.Compression;
using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Interceptors
{
  public class GzipServerInterceptor : ServerInterceptorBase
  {
    private readonly CompressionLevel _compressionLevel;

    /// <summary>
    /// Without an argument the level is CompressionLevel.Optimal, the same as the client's default.
    /// </summary>
    public GzipServerInterceptor() : this(CompressionLevel.Optimal)
    {
    }

    public GzipServerInterceptor(CompressionLevel compressionLevel)
    {
      _compressionLevel = compressionLevel;
    }

    protected override byte[] TransformRequest(string method, Dictionary<string, string> headers, byte[] payload)
    {
      return payload.DecompressBytes();
    }

    protected override byte[] TransformResponse(Dictionary<string, string> headers, byte[] response)
    {
      return response.CompressBytes(_compressionLevel);
    }
  }
}
