using System;
using System.Collections.Concurrent;
using System.Linq;
using Autofac;
using ImpromptuInterface;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Routing.Client;

namespace LorbeRel.Shared.Net48.Ipc
{
    public static class IpcContainerBuilderExtensions
    {
        /// <summary>
        /// Registers one shared client of T bound to the named pipe of baseName, created on first resolve.
        /// a server under a base name serves on "baseName_&lt;guid&gt;" (a new guid each start), so each
        /// call goes to the pipe discovery found serving T under the base name; none found yet, to
        /// baseName itself.
        /// </summary>
        public static ContainerBuilder RegisterNamedClient<T>(this ContainerBuilder builder, string baseName,
            bool bubbleServerException = true)
            where T : class
        {
            builder.Register(c =>
            {
                var discovery = c.Resolve<IPipeDiscovery>();
                var clients = new ConcurrentDictionary<string, T>(StringComparer.OrdinalIgnoreCase);
                return new WrappedIpcClient<T>(() => clients.GetOrAdd(
                    discovery.GetCaller<T>().ChannelsImplementing.FirstOrDefault(channel => channel.StartsWith(baseName, StringComparison.OrdinalIgnoreCase)) ?? baseName,
                    channel => channel.GetClientOf<T>(bubbleServerException)), bubbleServerException).ActLike<T>();
            }).As<T>().SingleInstance();
            return builder;
        }
    }
}
