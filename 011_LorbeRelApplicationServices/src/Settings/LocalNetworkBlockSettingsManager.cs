/*
 * Reads the local-network-block flag from app settings and forwards it to the service settings
 * manager.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

public class LocalNetworkBlockSettingsManager : ILocalNetworkBlockSettingsManager
{
    private readonly IAppSettingsManager _appSettings;
    private readonly IServiceSettingsManager _serviceSettings;

    public LocalNetworkBlockSettingsManager(IAppSettingsManager appSettings, IServiceSettingsManager serviceSettings)
    {
        _appSettings = appSettings;
        _serviceSettings = serviceSettings;
    }

    public bool GetLocalNetworkBlockStatus()
    {
        return _appSettings.Get().LocalNetworkBlock;
    }

    public async Task SetLocalNetworkBlock(bool enable)
    {
        // The service is updated first, so if this await throws, the flag is not saved.
        await _serviceSettings.SetLocalNetworkBlock(enable);

        _appSettings.Save(s => s.LocalNetworkBlock = enable);
    }

    public async Task ApplyStoredSettings()
    {
        // Re-sends the stored flag to the service without changing stored settings.
        await _serviceSettings.SetLocalNetworkBlock(GetLocalNetworkBlockStatus());
    }
}
