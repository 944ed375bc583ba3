using Autofac;
using Melranex.Communication.Ipc.Routing.Client;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// ClientBuilder extension to create it via the ContainerBuilder.
/// </summary>
public static class ClientBuilderExtensions
{
    /// <summary>
    /// Starts a ClientBuilder that allow us to add ipc calls to existing container.
    /// </summary>
    /// <param name="builder"><see cref="ContainerBuilder"/></param>
    /// <param name="client"><see cref="MelranexGrpcClientRouter"/></param>
    /// <returns>The builder <see cref="ClientBuilder"/></returns>
    public static ClientBuilder WithClient(this ContainerBuilder builder, MelranexGrpcClientRouter client) => 
        new (builder, client);
}
