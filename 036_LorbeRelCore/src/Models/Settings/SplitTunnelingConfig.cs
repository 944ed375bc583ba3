using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Split tunneling settings of the service's "SplitTunneling" section.
/// </summary>
[ConfigDto(Key = "service", Prefix = "SplitTunneling")]
public class SplitTunnelingConfig
{
    public bool IsEnabled { get; set; }

    public ServiceSplitTunnelingMode Mode { get; set; }

    public SplitTunnelingAppConfig[] Apps { get; set; }
}
