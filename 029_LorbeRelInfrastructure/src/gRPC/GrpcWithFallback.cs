using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Grpc.Core;

namespace LorbeRel.Infrastructure.gRPC;

/// <summary>
/// Runs a call over gRPC when the flag allows it, and over the legacy channel otherwise or when the
/// gRPC call fails with an RpcException.
/// </summary>
public static class GrpcWithFallback
{
    private const string ServiceProcessName = "lorberel-service";

    /// <summary>
    /// Whether the service that serves the gRPC calls is running (its process is there).
    /// </summary>
    public static bool GrpcServiceIsUp()
    {
        var processes = Process.GetProcessesByName(ServiceProcessName);
        foreach (var process in processes)
        {
            process.Dispose();
        }

        return processes.Length > 0;
    }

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
