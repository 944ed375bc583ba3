/*
 * Fluent Autofac registration for IPC clients. GrpcClients wraps a ContainerBuilder and a client
 * router in a GrpcClientsBuilder. Add<T> registers T as one shared instance: the router's client
 * for T, wrapped and exposed as T. AddNamed hands named registration to RegisterNamedClient with a
 * default base name. Both return the builder so that calls chain.
 */
using Autofac;
using Melranex.Communication.Ipc.Routing.Client;
using ImpromptuInterface;
using LorbeRel.Shared.Net48.Ipc;

namespace LorbeRel.Configuration.Ioc.Grpc
{
    public class GrpcClientsBuilder
    {
        private readonly ContainerBuilder _containerBuilder;
        private readonly MelranexGrpcClientRouter _clientRouter;

        public GrpcClientsBuilder(ContainerBuilder containerBuilder, MelranexGrpcClientRouter clientRouter)
        {
            _containerBuilder = containerBuilder;
            _clientRouter = clientRouter;
        }

        public GrpcClientsBuilder Add<T>(bool bubbleServerException = true)
            where T : class
        {
            // The lambda runs on first resolve, not at registration. ActLike turns the wrapper
            // into an object typed as T, and SingleInstance keeps that one proxy for every later
            // resolve.
            _containerBuilder.Register(c => new WrappedIpcClient<T>(_clientRouter.Get<T>(), bubbleServerException).ActLike<T>())
                .As<T>()
                .SingleInstance();

            return this;
        }

        public GrpcClientsBuilder AddNamed<TClientType>(string baseName = "", bool bubbleServerException = true)
            where TClientType : class
        {
            // A null or empty baseName falls back to the fixed service path below.
            if (string.IsNullOrEmpty(baseName))
            {
                baseName = "DraviRel\\LorbeRel\\LorbeRelService";
            }
            
            _containerBuilder.RegisterNamedClient<TClientType>(baseName, bubbleServerException);
            return this;
        }
    }

    public static class GrpcClientsExtension
    {
        public static GrpcClientsBuilder GrpcClients(this ContainerBuilder containerBuilder,
            MelranexGrpcClientRouter clientRouter)
        {
            return new GrpcClientsBuilder(containerBuilder, clientRouter);
        }
    }
}
