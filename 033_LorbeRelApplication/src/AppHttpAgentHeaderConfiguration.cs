/*
 * Marks the HTTP agent header configuration as coming from the app by overriding IsApp to true,
 * and passes both providers straight to the base constructor.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.Settings;
using Liberation.Configuration;

namespace LorbeRel.Application;

public class AppHttpAgentHeaderConfiguration : HttpAgentHeaderConfiguration
{
    public override bool IsApp { get; set; } = true;

    public AppHttpAgentHeaderConfiguration(IUpdateChannelProvider updateChannelProvider,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        : base(updateChannelProvider, sandboxAssembliesCacheProvider)
    {
    }
}
