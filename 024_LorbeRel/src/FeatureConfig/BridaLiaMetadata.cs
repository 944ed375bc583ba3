/*
 * Supplies the app version and update channel name that the feature-config factory is given as its
 * environment. The version is read from the entry assembly once and cached. The channel comes from
 * the update channel provider on every call.
 */
using System;
using FeatureConfig.Abstractions;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.FeatureConfig;

public class BridaLiaMetadata : IBridaLiaMetadata
{
    private readonly IUpdateChannelProvider _updateChannelProvider;
    private readonly Lazy<Version> _appVersion;

    public BridaLiaMetadata(IUpdateChannelProvider updateChannelProvider)
    {
        _updateChannelProvider = updateChannelProvider;
        // Lazy defers the assembly lookup until the first AppVersion call, and later calls reuse
        // that same Version.
        _appVersion = new Lazy<Version>(GetAppVersion);
    }

    public Version AppVersion() => _appVersion.Value;

    /// <summary>
    /// A null channel becomes an empty string, so callers never receive null here.
    /// </summary>
    public string ChannelName() => _updateChannelProvider.Get() ?? string.Empty;

    private static Version GetAppVersion() => SandboxAssembliesCache.EntryAssemblyVersionObject();
}
