/*
 * Runs once startup initialization is done. It resolves IConfiguration first, then synchronizes
 * all registered feature config providers concurrently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.FeatureConfig;

public class FeatureConfigPreloader : IAfterInit
{
    /// <summary>
    /// Holds every registered IFeatureConfig implementation, so each one is synchronized.
    /// </summary>
    private readonly IEnumerable<IFeatureConfig> _featureConfigProviders;
    private readonly IServiceProvider _serviceProvider;

    public FeatureConfigPreloader(IEnumerable<IFeatureConfig> featureConfigProviders, IServiceProvider serviceProvider)
    {
        _featureConfigProviders = featureConfigProviders;
        _serviceProvider = serviceProvider;
    }

    public async Task OnAfterInit()
    {
        // Do not remove this line, it makes IConfiguration resolve before the feature configs synchronize
        IConfiguration _ = _serviceProvider.GetService<IConfiguration>();

        // The returned task completes only when every synchronization finishes. If any one fails,
        // this task fails too.
        await Task.WhenAll(_featureConfigProviders.Select(x => x.Synchronize()));
    }
}
