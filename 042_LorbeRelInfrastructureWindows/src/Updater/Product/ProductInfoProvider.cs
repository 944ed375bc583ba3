/*
 * Supplies the product identity the updater service needs: a fixed name, the entry assembly's
 * version, the update channel from saved settings, and the silent background update flag from
 * feature configuration. Apart from the name, each value is fetched from its source when requested
 * rather than stored.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using Liberation.Configuration;
using LorbeRel.Core;

namespace LorbeRel.Infrastructure.Windows.Updater.Product;

public class ProductInfoProvider : IProductInfoProvider
{
    private readonly ISettingsRepository _settingsRepository;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly IFeatureConfigFacade _featureConfigFacade;

    public string Name { get; } = "LorbeRel";

    public string GetUpdateChannel()
    {
        // Calls Load on every request instead of caching the channel in this class.
        return _settingsRepository.Load().UpdateChannel;
    }

    /// <summary>
    /// Evaluated on each access, so it reflects whatever the assemblies cache provider returns at
    /// that moment.
    /// </summary>
    public string AppVersion => _assembliesCacheProvider.EntryAssemblyVersion();

    public async Task<bool> IsSilentBackgroundUpdateEnabled()
    {
        return await _featureConfigFacade.IsSilentBackgroundUpdateEnabled();
    }

    public ProductInfoProvider(
        ISettingsRepository settingsRepository,
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IFeatureConfigFacade featureConfigFacade)
    {
        _settingsRepository = settingsRepository;
        _assembliesCacheProvider = assembliesCacheProvider;
        _featureConfigFacade = featureConfigFacade;
    }
}
