/*
 * Fixes the generic interceptor base to the server interceptor and server types, and adds no
 * members.
 */
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Abstract
{
    public abstract class ServerInterceptorBase 
        : InterceptorBase<IServerInterceptor, IServer>,
        IServerInterceptor { }
}
