/*
 * Guards every request by checking that the channel named at construction exists before handing
 * the request on. When the channel is missing, the request never reaches the next link. Instead,
 * an error naming the channel and the called method is logged, and a MelranexClientGrpcException
 * with ErrorCode.GrpcConnectionNotFound is thrown.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors
{
  public class NamedPipePresenceCheckingClientInterceptor : ClientInterceptorBase
  {
    private readonly string _channel;
    public NamedPipePresenceCheckingClientInterceptor(string channel)
    {
      _channel = channel;
    }

    public override IpcResponse ExecuteRequest(IpcRequest request)
    {
      CheckForChannelPresence(request.Method);
      return base.ExecuteRequest(request);
    }

    public override async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
    {
      // Because this method is async, an exception from the check is placed on the returned task
      // rather than thrown to the caller directly.
      CheckForChannelPresence(request.Method);
      return await base.ExecuteRequestAsync(request);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void CheckForChannelPresence(string method)
    {
      if (ChannelUtilities.Exists(_channel))
      {
        return;
      }

      var msg = "Grpc channel '" + _channel + "' does not exist. It was happening when trying to call: '" + method + "'.`";
      
      this.GetLogger().Error(msg,
                             function: nameof(CheckForChannelPresence));

      throw new MelranexClientGrpcException(msg, ErrorCode.GrpcConnectionNotFound);
    }
  }
}
