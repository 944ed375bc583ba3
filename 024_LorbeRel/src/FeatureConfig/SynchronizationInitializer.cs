/*
 * Runs after application initialization and starts periodic refresh on every registered
 * IFeatureConfig. All of them use the single refresh interval from the shared ConfigSettings.
 * Refresh is only started here, and the method finishes synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.FeatureConfig;

public class SynchronizationInitializer : IAfterInit
{
    private readonly IEnumerable<IFeatureConfig> _featureConfigs;
    private readonly IServiceProvider _serviceProvider;
    private readonly TimeSpan _refreshInterval;

    public SynchronizationInitializer(
        IEnumerable<IFeatureConfig> featureConfigs,
        IServiceProvider serviceProvider,
        ConfigSettings configSettings)
    {
        _featureConfigs = featureConfigs;
        _serviceProvider = serviceProvider;
        // The interval is copied once at construction, so later changes to ConfigSettings do not
        // reach refreshes started here.
        _refreshInterval = configSettings.RefreshTimeSpan;
    }

    public Task OnAfterInit()
    {
        _serviceProvider.GetService<IConfiguration>();

        foreach (var config in _featureConfigs)
            config.StartPeriodicRefresh(_refreshInterval);

        return Task.CompletedTask;
    }
}
