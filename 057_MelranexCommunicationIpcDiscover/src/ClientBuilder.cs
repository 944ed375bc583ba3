using Autofac;
using Melranex.Communication.Ipc.Routing.Client;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// Builds a container that have added ipc-client(I.E caller of remote methods).
/// </summary>
public class ClientBuilder
{
    private readonly ContainerBuilder               _builder;
    private readonly MelranexGrpcClientRouter           _client;

    /// <summary>
    /// internal constructor
    /// </summary>
    /// <param name="builder"><see cref="ContainerBuilder"/></param>
    /// <param name="client"><see cref="MelranexGrpcClientRouter"/></param>
    public ClientBuilder(ContainerBuilder builder, MelranexGrpcClientRouter client)
    {
        // The builder and router are kept as given. Nothing is registered until Add or AddNamed is
        // called.
        _builder    = builder;
        _client     = client;
    }

    /// <summary>
    /// Adds a client wrapped by the router to the container builder.
    /// </summary>
    /// <param name="bubbleServerException"> when calling the remote method and hitting an on server exception(in method call)
    ///                                                   if set to true will forward and throw. otherwise it will act like nothing has seen.</param>
    /// <typeparam name="T">the ipc interface that you expect to call</typeparam>
    /// <returns>this</returns>
    public ClientBuilder Add<T>(bool bubbleServerException = true) where T : class
    {
        // Registered as a single instance, so the lambda runs once on first resolve and every
        // consumer of T then shares that one wrapped client with the same bubbleServerException
        // setting.
        _builder.Register(c => _client.GetWrappedLike<T>(bubbleServerException)).As<T>().SingleInstance();
        return this;
    }

    /// <summary>
    /// Adds a client to the given base-name.
    /// </summary>
    /// <param name="baseName">base-name that the client(named pipe) will bind to</param>
    /// <param name="bubbleServerException"> when calling the remote method and hitting an on server exception(in method call)
    ///                                                   if set to true will forward and throw. otherwise it will act like nothing has seen.</param>
    /// <typeparam name="T">the ipc interface that you expect to call</typeparam>
    /// <returns>this</returns>
    public ClientBuilder AddNamed<T>(string baseName, bool bubbleServerException = true) where T : class
    {
        // The lambda captures baseName, and the client is created only on first resolve of T. If T
        // is also added with Add<T> or a second AddNamed<T>, Autofac resolves the last
        // registration by default.
        _builder.Register(c => baseName.GetClientOf<T>(bubbleServerException)).As<T>().SingleInstance();
        return this;
    }
}
