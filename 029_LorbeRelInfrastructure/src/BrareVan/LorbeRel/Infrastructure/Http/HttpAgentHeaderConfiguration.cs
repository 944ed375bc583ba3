using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Infrastructure.Http;

/// <summary>
/// What the agent header of outgoing HTTP requests says: the update channel, the entry assembly
/// version and whether the app or the service sends it.
/// </summary>
public class HttpAgentHeaderConfiguration
{
    public HttpAgentHeaderConfiguration()
    {
    }

    public HttpAgentHeaderConfiguration(IUpdateChannelProvider updateChannelProvider,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
    {
        UpdateChannel = updateChannelProvider.Get();
        Version = sandboxAssembliesCacheProvider.EntryAssemblyVersion();
    }

    public string UpdateChannel { get; set; } = string.Empty;

    public string Version { get; set; } = string.Empty;

    public virtual bool IsApp { get; set; }
}
