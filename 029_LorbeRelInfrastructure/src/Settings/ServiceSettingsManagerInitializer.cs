/*
 * Applies the stored service settings once the application has started, by awaiting the settings
 * manager. Any exception from that call is caught and logged as an error report, so a failed apply
 * does not escape the after-startup hook and the stored settings simply stay unapplied.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

public class ServiceSettingsManagerInitializer : IAfterStartup
{
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private readonly ILogger<ServiceSettingsManagerInitializer> _logger;

    public ServiceSettingsManagerInitializer(
        IServiceSettingsManager serviceSettingsManager,
        ILogger<ServiceSettingsManagerInitializer> logger)
    {
        _serviceSettingsManager = serviceSettingsManager;
        _logger = logger;
    }

    public async Task OnAfterStartup()
    {
        try
        {
            await _serviceSettingsManager.ApplyStoredSettings();
        }
        catch (System.Exception ex)
        {
            _logger.LogErrorReport(ex, "Error occurred while applying stored settings");
        }
    }
}
