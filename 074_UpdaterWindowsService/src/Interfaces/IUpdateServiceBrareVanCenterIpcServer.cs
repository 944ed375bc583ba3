using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.BrareVanCenter.Data.Json;
using Melranex.Communication.UpdateService.Data.Json;

namespace UpdaterWindowsService.Interfaces
{
    /// <summary>
    /// The center client's IPC server: its requests go to the On... handlers.
    /// </summary>
    internal interface IUpdateServiceBrareVanCenterIpcServer : IDisposable
    {
        Func<RpcSession, BrareVanCenterRegistrationMessage, Task<RpcResult>> OnRegister { get; set; }

        Func<RpcSession, SimpleProductRequestMessage, Task<RpcResult>> OnHeartbeat { get; set; }
    }
}
