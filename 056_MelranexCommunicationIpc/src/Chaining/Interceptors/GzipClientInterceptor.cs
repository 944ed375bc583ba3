/*
 * Compresses each outgoing request payload at the chosen level and decompresses each response
 * body, using the transform hooks of the client interceptor base. GzipServerInterceptor does the
 * reverse on the other side.
 */
using System.Collections.Generic;
using System.IO.Compression;
using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Interceptors
{
  public class GzipClientInterceptor : ClientInterceptorBase
  {
    private readonly CompressionLevel _compressionLevel;

    public GzipClientInterceptor() : this(CompressionLevel.Optimal)
    {
    }

    public GzipClientInterceptor(CompressionLevel compressionLevel)
    {
      _compressionLevel = compressionLevel;
    }

    protected override byte[] TransformRequest(string method, Dictionary<string, string> headers, byte[] payload)
    {
      // No header marks the payload as compressed, so the server must run the matching
      // interceptor.
      return payload.CompressBytes(_compressionLevel);
    }

    protected override byte[] TransformResponse(Dictionary<string, string> headers, byte[] response)
    {
      return response.DecompressBytes();
    }
  }
}
