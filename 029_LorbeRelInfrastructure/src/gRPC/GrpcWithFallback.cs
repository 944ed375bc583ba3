using System;
using System.Threading.Tasks;
using Grpc.Core;

namespace LorbeRel.Infrastructure.gRPC;

/// <summary>
/// Runs a call over gRPC when the flag allows it, and over the legacy channel otherwise or when the
/// gRPC call fails with an RpcException.
/// </summary>
public static class GrpcWithFallback
{
    public static async Task ExecuteAsync(Func<Task> grpcFunc, Func<Task> legacyFunc, bool useGrpc)
    {
        if (useGrpc)
        {
            try
            {
                await grpcFunc();
                return;
            }
            catch (RpcException)
            {
            }
        }

        await legacyFunc();
    }

    public static async Task<T> ExecuteAsync<T>(Func<Task<T>> grpcFunc, Func<Task<T>> legacyFunc, bool useGrpc)
    {
        if (useGrpc)
        {
            try
            {
                return await grpcFunc();
            }
            catch (RpcException)
            {
            }
        }

        return await legacyFunc();
    }
}
