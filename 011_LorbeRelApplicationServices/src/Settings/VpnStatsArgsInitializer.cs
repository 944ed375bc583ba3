/*
 * Before startup, turns on connection details when the launch arguments ask for VPN stats.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

public class VpnStatsArgsInitializer : IBeforeStartup
{
    private readonly IStartupArgumentsAccessor _startupArgs;
    private readonly IConnectionDetailsConfigStore _connectionDetailsConfigStore;
    private readonly ILogger<VpnStatsArgsInitializer> _logger;

    public VpnStatsArgsInitializer(
        IStartupArgumentsAccessor startupArgs,
        IConnectionDetailsConfigStore connectionDetailsConfigStore,
        ILogger<VpnStatsArgsInitializer> logger)
    {
        _startupArgs = startupArgs;
        _connectionDetailsConfigStore = connectionDetailsConfigStore;
        _logger = logger;
    }

    public Task OnBeforeStartup()
    {
        // This step only enables the setting. Without the argument, the stored connection-details
        // setting is left as it was, not switched off.
        if (_startupArgs.InitialLaunchArguments.EnableVpnStats)
        {
            _connectionDetailsConfigStore.SetShowConnectionDetails(true);
            _logger.LogInformation("Enabling connection details respecting launch parameter");
        }

        // Nothing here is awaited, so an already completed task is returned.
        return Task.CompletedTask;
    }
}
