/*
 * The handlers are settable delegates that UpdaterServiceHost.Start assigns. Each one receives the
 * caller's session and message and returns the RPC result, and SessionExpired tells the host that
 * a session has ended.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces
{
    /// <summary>
    /// The products' IPC server: its requests go to the On... handlers.
    /// </summary>
    internal interface IUpdateServiceIpcServer : IDisposable
    {
        event EventHandler<ProductSessionExpiredArgs> SessionExpired;

        Func<RpcSession, ProductRegistrationMessage, Task<RpcResult>> OnRegisterProduct { get; set; }

        Func<RpcSession, CheckForProductUpdatesMessage, Task<RpcResult>> OnCheckForProductUpdates { get; set; }

        Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>> OnProductHeartbeat { get; set; }
    }
}
