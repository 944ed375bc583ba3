using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.gRPC
{
    /// <summary>
    /// Picks the channel for one call: the gRPC call when the flag is on, otherwise the older
    /// channel (the fallback). Neither delegate runs until this method invokes it.
    /// </summary>
    public static class GrpcWithFallback
    {
        public static Task ExecuteAsync(Func<Task> grpcFunc, Func<Task> legacyFunc, bool useGrpc)
        {
            return useGrpc ? grpcFunc() : legacyFunc();
        }

        public static Task<T> ExecuteAsync<T>(Func<Task<T>> grpcFunc, Func<Task<T>> legacyFunc, bool useGrpc)
        {
            return useGrpc ? grpcFunc() : legacyFunc();
        }
    }
}
