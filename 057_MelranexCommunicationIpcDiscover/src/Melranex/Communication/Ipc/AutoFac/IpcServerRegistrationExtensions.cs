using System.Collections.Generic;
using Autofac;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Routing.Server;

namespace Melranex.Communication.Ipc.AutoFac
{
    public static class IpcServerRegistrationExtensions
    {
        /// <summary>
        /// Registers the process's one server router on the channel; resolving it starts the server with
        /// every IPC service registered through RegisterGrpcServiceType.
        /// </summary>
        public static ContainerBuilder BuildIpcServer(this ContainerBuilder builder, string channel, string serverName, string capabilities)
        {
            builder.Register(c => new MelranexGrpcServerRouter(channel, capabilities, c.Resolve<IEnumerable<IGrpcServiceBuilder>>()))
                .AsSelf()
                .SingleInstance();
            return builder;
        }
    }
}
