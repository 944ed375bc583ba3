/*
 * Holds five-second timeouts for pipe connections and IPC calls, plus the IPC host and product
 * endpoint format strings.
 */
using System;

namespace Melranex.Communication.UpdateService.Data;

internal class Constants
{
    public static readonly TimeSpan PipeConnectionTimeout = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan IpcTimeout = TimeSpan.FromSeconds(5);

    public const string IpcHost = ".";

    public const string ProductIpcEndpointFormat = "N";
}
