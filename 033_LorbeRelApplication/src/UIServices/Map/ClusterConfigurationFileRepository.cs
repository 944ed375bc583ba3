/*
 * Loads the per-zoom-level cluster configuration from an embedded JSON resource on the first
 * request and keeps it in memory for later calls. A failed read is logged and sent to crash
 * reporting, and the caller gets an empty array instead of an exception.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Infrastructure.Common;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.UIServices.Map;

public class ClusterConfigurationFileRepository : IClustersConfigurationRepository
{
    private readonly ICrashReporting _crashReporting;
    private readonly ILogger<ClusterConfigurationFileRepository> _log;
    private ClusterConfigurationInfo[] _clustersInfo;

    public ClusterConfigurationFileRepository(ICrashReporting crashReporting,
        ILogger<ClusterConfigurationFileRepository> log)
    {
        _crashReporting = crashReporting;
        _log = log;
    }

    public ClusterConfigurationInfo[] GetClustersConfiguration()
    {
        // The cached array is kept after the first call. An empty array from a failed read is not
        // null, so it is cached as well and the read is not retried.
        return _clustersInfo ??= ReadValues();
    }

    private ClusterConfigurationInfo[] ReadValues()
    {
        try
        {
            var fileReader = new JsonEmbeddedResource<ClusterConfigurationInfo[]>(
                typeof(ConstResources),
                "mercatorClustersConfiguration.json");
            return fileReader.Read();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to load cluster configuration file");
            _crashReporting.SendException(ex);
            return Array.Empty<ClusterConfigurationInfo>();
        }
    }
}
