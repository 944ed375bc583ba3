/*
 * Passes any MelranexClientGrpcException raised by the next link, on both the blocking and the
 * async path, to the callback given at construction and then rethrows it. Other exception types
 * pass through without reaching the callback.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors
{
  public class CircuitBreakerClientInterceptor : ClientInterceptorBase
  {
    private readonly Action<MelranexClientGrpcException> _resetOnException;

    public CircuitBreakerClientInterceptor(Action<MelranexClientGrpcException> resetOnException)
    {
      _resetOnException = resetOnException;
    }
    
    public override IpcResponse ExecuteRequest(IpcRequest request)
    {
      try
      {
        return base.ExecuteRequest(request);
      }
      catch (MelranexClientGrpcException e)
      {
        // The callback runs before the rethrow, and the bare throw keeps the original stack trace.
        // If the callback itself throws, that exception replaces the original one.
        _resetOnException(e);
        throw;
      }
    }

    public override async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
    {
      try
      {
        return await base.ExecuteRequestAsync(request);
      }
      catch (MelranexClientGrpcException e)
      {
        _resetOnException(e);
        throw;
      }
    }
  }
}
