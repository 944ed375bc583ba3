using Autofac;
using Melranex.Communication.Ipc.Annotations;

namespace Melranex.Communication.Ipc.AutoFac
{
    public static class GrpcServiceRegistrationExtensions
    {
        /// <summary>
        /// Registers an IPC service class once, as itself and as an IGrpcServiceBuilder, so the
        /// process's server router serves it under each T of its IGrpcService&lt;T&gt;.
        /// </summary>
        public static ContainerBuilder RegisterGrpcServiceType<T>(this ContainerBuilder builder) where T : class, IGrpcServiceBuilder
        {
            builder.RegisterType<T>().AsSelf().As<IGrpcServiceBuilder>().SingleInstance();
            return builder;
        }
    }
}
