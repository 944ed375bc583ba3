using Autofac;
using Melranex.Communication.Ipc.Routing.Client;

namespace LorbeRel.Shared.Net48.Ipc
{
    public static class IpcContainerBuilderExtensions
    {
        /// <summary>
        /// Registers one shared client of T bound to the named pipe of baseName, created on first resolve.
        /// </summary>
        public static ContainerBuilder RegisterNamedClient<T>(this ContainerBuilder builder, string baseName,
            bool bubbleServerException = true)
            where T : class
        {
            builder.Register(c => baseName.GetClientOf<T>(bubbleServerException)).As<T>().SingleInstance();
            return builder;
        }
    }
}
