using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Internal;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery.PubSub.Internal;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// This class when <see cref="InitialSetup"/> is called it will setup this class to<br/>
/// search for any ipc capable services and map their communication method names aka types to the service pipes<br/>
/// </summary>
public class PipeDiscovery : IPipeDiscovery, IDisposable
{
    // This is set inside RefreshCallerCache this is used to cache method -> to -> pipes to make finding them real fast<br/>
    internal volatile MethodsCallerToServiceCache MethodsServiceCache = new ();
    /// <summary>
    /// This watcher owns the pipe list. It is disposed together with this class.
    /// </summary>
    private   readonly SimplePipesWatcherTask     _simplePipesWatcher;
    /// <summary>
    /// Makes refreshes run one at a time, because a refresh reads Channels and then replaces it.
    /// </summary>
    private   readonly AsyncLock                  _asyncLock          = new ();

    /// <summary>
    /// This is array of services that are around, the channels are considered alive since they fetched their capabilities and their interface types
    /// </summary>
    public volatile ChannelServerInfo[] Channels = Array.Empty<ChannelServerInfo>();

    /// <inheritdoc />
    public event IPipeDiscovery.PipeChanged? OnPipeAdded;

    /// <inheritdoc />   
    public event IPipeDiscovery.PipeChanged? OnPipeRemoved;

    /// <summary>
    /// Pipes matching these globs are never queried or added.
    /// </summary>
    private readonly GlobFormatMatcher[] _blackListFilter = BuildFilters(new []
    {
        @"DraviRel\MelranexUpdate\*",
        @"DraviRel\EvriLix-app-communication-channel\*",
        @"DraviRel\EvriLix-systray-communication-channel\*",
    });

    /// <summary>
    /// constructor.
    /// </summary>
    public PipeDiscovery() => 
        _simplePipesWatcher = new SimplePipesWatcherTask
        {
            OnRefresh = _ => RefreshPipesAndNotify().SafeIgnore(), 
            Heartbeat = () => OnHeartBeat().SafeIgnore()
        };

    /// <inheritdoc />
    public string[] ChannelsOfCapability(string capability) =>
        Channels.Where(c => c.Capability == capability).Select(c => c.ChannelName).ToArray();
    
    /// <summary>
    /// A snapshot of the channels that were accepted. Rejected pipes are never in it, so they look
    /// newly added on every refresh and get queried again.
    /// </summary>
    private string[] ChannelNames => Channels.Select(c => c.ChannelName).ToArray();

    /// <summary>
    /// gets a caller instance that is able too call all instances or such of<br/>
    /// the given type.
    /// </summary>
    /// <typeparam name="T">the type that we expect</typeparam>
    /// <returns>instance of <see cref="PipeCaller{T}" /></returns>
    public PipeCaller<T> GetCaller<T>() where T : class => new (this);

    /// <inheritdoc />
    public T[] GetImplementationsOf<T>() where T : class => GetImplementationsOfNamedChannels<T>(MethodsServiceCache.GetChannelsImplementingOf<T>());

    /// <summary>
    /// Setups the discover, so we can call stuff.
    /// </summary>
    public async Task InitialSetup()
    {
        // Initials setup starts a  background task to watch pipes and notify it they have changed
        await _simplePipesWatcher.RefreshAsync();
        // The pipe list is filled first so this initial refresh sees the current pipes. The
        // watcher loop starts only afterwards, so initial subscribers are notified before any
        // background refresh runs.
        await RefreshPipesAndNotify();
        // Runs without being awaited, so InitialSetup returns while watching goes on until
        // Dispose.
        _ = Task.Run(_simplePipesWatcher.Run);
    }

    private static GlobFormatMatcher[] BuildFilters(string[] globPatterns) => globPatterns.Select(pattern => new GlobFormatMatcher(pattern)).ToArray();

    /// <summary>
    /// A pipe name is skipped if it matches any entry in _blackListFilter.
    /// </summary>
    private string[] AllChannelsFiltered() => _simplePipesWatcher.PipesArray.Where(pipeName => !pipeName.IsMatchingAny(_blackListFilter)).ToArray();
    
    public void Dispose() => _simplePipesWatcher.Dispose();
    
    private static T[] GetImplementationsOfNamedChannels<T>(string[] channelNames) where T : class
    {
        if (channelNames.Length == 0)
            return Array.Empty<T>();
        
        var list = new List<T>(channelNames.Length);
        foreach (var channelName in channelNames)
            if (ChannelUtilities.Exists(channelName))
                list.Add(channelName.GetClientNamed<T>());
        return list.ToArray();
    }

    private void RefreshCallerCache(ChannelServerInfo[] channels)
    {
        var cache = new MethodsCallerToServiceCache();
        foreach (var channel in channels)
            cache.AddTypesOfChannel(channel.ChannelName, channel.ImplementedTypes);

        // The cache is built fully before this single volatile swap, so readers see either the old
        // map or the new one, never a partial one.
        this.MethodsServiceCache = cache;
    }

    private async Task PipeRemoved(string pipeName)
    {
        // Pipes that were never accepted into Channels produce no removal event.
        if (Channels.All(c => c.ChannelName != pipeName))
            return;

        var removedChannel = RemoveChannelIf(c => c.ChannelName == pipeName);
        try
        {
            // The catch keeps a throwing subscriber from stopping the refresh.
            if (!removedChannel.IsEmpty) 
                OnPipeRemoved?.Invoke(removedChannel.ChannelName, removedChannel.Capability);
        }
        catch { }
        await Task.CompletedTask;
    }

    private Task OnHeartBeat() => Task.CompletedTask;

    internal async Task RefreshPipesAndNotify()
    {
        // The lock is held across the remote queries and notifications, so a slow server delays
        // every other refresh.
        using var _ = await _asyncLock.LockAsync();

        var allChannels = AllChannelsFiltered();
        // Compares accepted channels with live filtered pipes. No difference means no queries are
        // made.
        var diffPipes   = PipesWatcher.ChannelsDifference.Compute(ChannelNames, allChannels);
        if (diffPipes.IsEmpty)
            return;

        // Queries every live pipe, not only the ones that were added. A pipe that fails here gets
        // no types in the cache but may still be in Channels.
        var channels    = await ChannelServerInfosOfChannels(allChannels);
        RefreshCallerCache(channels);

        foreach (var removedPipe in diffPipes.Removed) 
            await PipeRemoved(removedPipe);

        // Added pipes are queried a second time here, separately from the cache refresh above.
        await NotifyExistingChannels(diffPipes.Added);
    }
    
    private async Task<ChannelServerInfo[]> ChannelServerInfosOfChannels(string[] channels)
    {
        var channelServerInfos = new List<ChannelServerInfo>(channels.Length);
        foreach (var channelName in channels)
        {
            // Channels are awaited one by one, so the total time is the sum of all replies.
            // GetCapabilitiesWrapped would run them in parallel.
            var channelServerInfo = await MethodsCallerToServiceCache.GetCapabilityWrapped(channelName);
            channelServerInfos.Add(channelServerInfo);
        }
        return channelServerInfos.ToArray();
    }

    private async Task NotifyExistingChannels(string[] allChannels)
    {
        var channelsAddedToBeInvoked = new List<ChannelServerInfo>();

        foreach (var channel in allChannels)
            await NotifyExistingChannel(channel, channelsAddedToBeInvoked);

        // Events fire only after every added channel is in Channels, so subscribers see the full
        // list. A throwing handler here is not caught.
        foreach (var channelInfo in channelsAddedToBeInvoked)  
            OnPipeAdded?.Invoke(channelInfo.ChannelName, channelInfo.Capability);
    }
        
    private async Task NotifyExistingChannel(string channel, List<ChannelServerInfo> channelsAddedToBeInvoked)
    {
        var channelInfo = await MethodsCallerToServiceCache.GetCapabilityWrapped(channel);
        if (PipeAddedWithCapability(channelInfo))
            channelsAddedToBeInvoked.Add(channelInfo);
    }
    
    private bool PipeAddedWithCapability(ChannelServerInfo channelInfo)
    {
        if (String.IsNullOrEmpty(channelInfo.Capability))
            return false;

        // if no interface types implemented we dont want to add it
        if (channelInfo.ImplementedTypes.Length == 0)
            return false;

        var channelName = channelInfo.ChannelName;
        // This guard against duplicates keeps a channel from being added or announced twice.
        if (Channels.Any(c => c.ChannelName == channelName))
            return false;

        Channels = Channels.AppendToArray(channelInfo);
        return true;
    }

    private ChannelServerInfo RemoveChannelIf(Predicate<ChannelServerInfo> filterToRemove)
    {
        var result = Channels.FirstOrDefault(c => filterToRemove(c));
        if (result.IsEmpty)
            return result;

        // The filter compares by value, so any entry equal to result is removed as well.
        Channels = Channels.Where(c => c != result).ToArray();
        return result;
    }
}
