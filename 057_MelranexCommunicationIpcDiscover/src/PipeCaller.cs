using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// This class when given a type(c# typeof) allow us to ask it all instances of<br/>
/// about type. And also get us clients that implement the type, instances are cached and<br/>
/// only re build when the \\.\pipe\ is changed or re added.<br/>
/// See <see cref="PipeCaller{T}"/> <br/>
/// 
/// INVOKE options as in call remote class methods:<br/>
/// <see cref="PipeCaller{T}.InvokeAll"/> <br/>
/// <see cref="PipeCaller{T}.InvokeFirst"/> <br/>
/// <see cref="PipeCaller{T}.InvokeFirstOrDefault{TResult}(System.Func{T,System.Threading.Tasks.Task{TResult}},TResult,System.Threading.CancellationToken)"/> <br/>
/// 
/// Also there are other methods but those are the most important ones:<br/>
///  <see cref="PipeCaller{T}.GetImplementations"/> <br/>
///  <see cref="PipeCaller{T}.ChannelsImplementing"/> <br/>
///  
/// See <see cref="PipeDiscovery.GetCaller{T}"/>
/// </summary>
public class PipeCaller<T> : IPipeCaller<T> where T : class
{
    /// <summary>
    /// The cache is read through this field on every call, so a caller created once sees each
    /// refreshed snapshot instead of a copy taken at creation.
    /// </summary>
    private readonly PipeDiscovery _pipeDiscovery;

    /// <summary>
    /// internal constructor
    /// </summary>
    public PipeCaller(PipeDiscovery pipeDiscovery) => this._pipeDiscovery = pipeDiscovery;

    /// <summary>
    /// gets all instances of <see cref="T"/>
    /// </summary>
    /// <returns>all instances of <see cref="T"/> as clients</returns>
    public virtual T[] GetImplementations() => this.GetImplementationsOfNamedChannels(ChannelsImplementing);

    /// <summary>
    /// gets all instances of names expected to implement<see cref="T"/> as clients
    /// </summary>
    /// <returns>all instances of <see cref="T"/> as clients</returns>
    public virtual T[] GetImplementationsOfNamedChannels(string[] channelNames) => channelNames.GetImplementationsOfNamedChannels<T>();

    /// <summary>
    /// Gets all channel names that implement the type.
    /// </summary>
    public virtual string[] ChannelsImplementing => _pipeDiscovery.MethodsServiceCache.GetChannelsImplementingOf<T>() ?? Array.Empty<string>();

    /// <summary>
    /// true if we have any instances else false.
    /// </summary>
    public bool ChannelExists  => ChannelsImplementing.Length != 0;

    /// <summary>
    /// invokes<b>ALL</b> instances async.
    /// </summary>
    /// <param name="invoke">the async method that we expect to call</param>
    public async Task InvokeAll(Func<T, Task> invoke) => await GetImplementations().InvokeAllFuncSafe(invoke);

    /// <summary>
    /// invokes<b>ONLY</b> the first instance async- expectation is all instances are the same
    /// </summary>
    /// <param name="invoke">the async method that we expect to call</param>
    public async Task InvokeFirst(Func<T, Task> invoke)
    {
        // Clients are rebuilt from the current cache on every call. Channels whose pipe no longer
        // exists are dropped, so the array can be shorter than ChannelsImplementing.
        var clients = GetImplementations();
        if (clients.Length != 0)
            await clients[0].InvokeFuncSafe(invoke);
    }

    /// <summary>
    /// Gets the result from the first instance implementing the type otherwise default
    /// </summary>
    /// <param name="invoke">the async method that we expect to call</param>
    public async Task<TResult> InvokeFirstOrDefault<TResult>(Func<T, Task<TResult>> invoke, TResult defaultResult = default,
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // A server-side exception triggers a full pipe refresh, so a service that has died is
        // dropped from the cache and later calls skip it. The default result is still returned.
        var (result, isServerException) = await GetImplementations().ClientsInvokeFirstOrDefault(invoke, defaultResult);
        if (isServerException)
            await _pipeDiscovery.RefreshPipesAndNotify();
        return result;
    }
}
