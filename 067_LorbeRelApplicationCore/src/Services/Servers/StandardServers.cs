using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
namespace LorbeRel.Application.Core.Services.Servers;

public class StandardServers : BestServerGroup, ICategoryServerGroup
{
    private readonly IAppSettingsManager _settingsManager;

    public StandardServers(IAppSettingsManager settingsManager, IServerPicker serverPicker) : base(serverPicker,
        settingsManager.IsObfuscationVpnProtocolEnabled() ? ServerGroup.ObfuscatedServersV2 : ServerGroup.Standard)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Reads the setting on each access, while the base group was fixed at construction.
    /// </summary>
    public override string Name => (_settingsManager.IsObfuscationVpnProtocolEnabled() 
        ? ServerGroup.ObfuscatedServersV2 
        : ServerGroup.Standard).GetTranslation();

    /// <summary>
    /// Returns an empty array, so this group has no subgroups.
    /// </summary>
    public override async Task<IServerGroup[]> Groups()
    {
        return await Task.FromResult(new IServerGroup[0]);
    }
}
