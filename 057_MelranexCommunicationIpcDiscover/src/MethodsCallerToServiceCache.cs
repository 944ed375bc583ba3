using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// Maps an assembly type full name to the channel names that implement it. It is rebuilt whole on
/// each refresh and is not meant to be changed after it is published.
/// </summary>
public class MethodsCallerToServiceCache
{
    private const int MoreSpaciousDefaultCapacity = 32;

    private Dictionary<string, string[]> TypeNameToChannelsMap { get; } = new Dictionary<string, string[]>(MoreSpaciousDefaultCapacity);

    /// <summary>
    /// Method that allow us to cache what channels have we got and what actualy type do they implement.
    /// Note typeNames means the type name in the assembly not the C# typeof(TypeName).
    /// </summary>
    public void AddTypesOfChannel(string channelName, string[] typeNames)
    {
        // One single-element array is shared by every type that is new to the map.
        // AddTypeToChannel never writes into it; it builds a new array when a type already has
        // channels.
        var channels = new [] {channelName};
        foreach (var typeName in typeNames)
            AddTypeToChannel(typeName, channels);
    }

    internal static async Task<ChannelServerInfo> GetCapabilityWrapped(string channelName)
    {
        var serverInfo = channelName.GetClientNamed<IMelranexGrpcServerInfo>();
        try
        {
            var getCapabilitiesTask = serverInfo.GetCapabilities();
            var implementedTypesTask = serverInfo.ImplementedInterfaces();

            // Both remote calls run concurrently. If either one faults, the catch below turns the
            // whole channel into an empty info.
            await Task.WhenAll(getCapabilitiesTask, implementedTypesTask);

            var capabilityServer  = getCapabilitiesTask.Result;
            // A null list from the server becomes empty, so ImplementedTypes is never null.
            var implementedTypes  = implementedTypesTask.Result ?? Array.Empty<string>();
            return new ChannelServerInfo(channelName, capabilityServer, implementedTypes);
        }
        catch { }

        // The fallback has an empty capability and no types, so PipeAddedWithCapability rejects it
        // and the channel is never added.
        return new ChannelServerInfo(channelName, String.Empty, Array.Empty<string>());
    }
    
    /// <summary>
    /// Gets a channel info by asking the channel-name for its capability and types. 
    /// Note typeNames means the type name in the assembly not the C# typeof(TypeName).
    /// </summary>
    internal static async Task<ChannelServerInfo[]> GetCapabilitiesWrapped(string[] channelNames)
    {
        var tasksToRun      = new Task<ChannelServerInfo>[channelNames.Length];
        for (var i = 0; i < channelNames.Length; i++)
        {
            var channel = channelNames[i]; 
            tasksToRun[i]  = GetCapabilityWrapped(channel);
        }

        // Results keep the order of channelNames, one per channel. Failures come back as empty
        // infos, so this never throws for an unreachable channel.
        return await Task.WhenAll(tasksToRun);
    }

    private void AddTypeToChannel(string typeName, string[] channelName)
    {
        if (!TypeNameToChannelsMap.TryGetValue(typeName, out var types))
        {
            TypeNameToChannelsMap[typeName] = channelName;
            return;
        }

        // Only channelName[0] is appended, which matches the single-element array built by
        // AddTypesOfChannel. A channel listed twice for the same type is appended twice.
        TypeNameToChannelsMap[typeName] = types.AddToArray(channelName[0]);
    }

    /// <summary>
    /// Given an interface find what channels do implement it, if none found return empty array
    /// </summary>
    /// <returns>channels that implement our interface</returns>
    public string[] GetChannelsImplementingOf<T>() => TypeNameToChannelsMap.TryGetValue(typeof(T).FullName!, out var channels) ? channels : Array.Empty<string>();
}
