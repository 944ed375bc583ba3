/*
 * Heads a client chain and hands out typed proxies. Chain or Terminate sets the single link that
 * all calls go to. Get<T> wraps a cached ChainableRoutingClientInterface<T>, one per interface
 * type, in an ImpromptuInterface proxy. The cache is read and written through IpcGil, and Reset
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Impromptu = ImpromptuInterface.Impromptu;

namespace Melranex.Communication.Ipc.Chaining.Routing.Client
{
  public class ChainableRoutingIpcClient : IClient, IClientChainable
  {
    private readonly Dictionary<Type, object> _implementors = new();
    private ITerminal _terminal;

    /// <summary>
    /// Chain and Terminate write the same field, so the last call of either decides the head link.
    /// Returning the interceptor lets a builder chain onward from it.
    /// </summary>
    public IClientInterceptor Chain(IClientInterceptor interceptor)
    {
      _terminal = interceptor;
      return interceptor;
    }

    public void Terminate(ITransportClient terminal)
    {
      _terminal = terminal;
    }

    protected object GetClient<T>()
        where T : class
    {
      return IpcGil.Get(GetClientNoInterlock<T>);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ChainableRoutingClientInterface<T> GetClientNoInterlock<T>()
        where T : class
    {
      if (TryGetImplementor<T>(out var implementorObject))
      {
        return (ChainableRoutingClientInterface<T>)implementorObject;
      }

      // A new implementor captures the current head link. An implementor cached before a later
      // Chain or Terminate keeps the old link until Reset clears the cache.
      var implementor = new ChainableRoutingClientInterface<T>(_terminal);
      AddImplementor(implementor);
      return implementor;
    }

    public virtual void Reset()
    {
      this.GetLogger().Debug("Clearing all implementors.",
                             function: nameof(Reset));

      IpcGil.Run(_implementors.Clear);
    }

    protected bool TryGetImplementor<T>(out object implementor)
        where T : class
    {
      var type = typeof(T);

      object implementorObject = null;
      // A lambda cannot write to an out parameter, so the result passes through a captured local.
      var success = IpcGil.Get(() => _implementors.TryGetValue(type, out implementorObject));

      implementor = implementorObject;
      return success;
    }

    public T Get<T>()
        where T : class
    {
      return IpcGil.Get(() => Impromptu.ActLike<T>(GetClient<T>()));
    }

    public T Get<T>(Dictionary<string, string> headers)
        where T : class
    {
      return IpcGil.Get(() =>
      {
        var client = (ChainableRoutingClientInterface<T>)GetClient<T>();
        // Headers are set on the shared cached implementor. They therefore also apply to proxies
        // for T obtained earlier or later through Get<T>(), until they are replaced or Reset runs.
        client.Headers = headers;
        return Impromptu.ActLike<T>(client);
      });
    }

    protected void AddImplementor<T>(ChainableRoutingClientInterface<T> clientInterface)
        where T : class
    {
      var type = typeof(T);
      this.GetLogger().Debug("Registering routing client implementor for `" + type.FullName + "`",
                             function: nameof(AddImplementor));

      IpcGil.Run(() => _implementors[type] = clientInterface);
    }
  }
}
