/*
 * Bit flags for server kinds, so Routing and Chained can be combined.
 */
using System;

namespace Melranex.Communication.Ipc.Routing.Server
{
    [Flags]
    public enum MelranexGrpcServerType
    {
        None = 0,
        Routing = 1 << 0,
        Chained = 1 << 1
    }
}
