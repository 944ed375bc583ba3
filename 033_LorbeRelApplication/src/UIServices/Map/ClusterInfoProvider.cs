/*
 * Turns the remote cluster configuration into map-space clusters grouped by zoom level, and keeps
 * them for the life of the instance. The first GetClustersForZoomLevel call loads the
 * configuration under a semaphore. It projects each cluster's coordinates onto the map image with
 * CoordinateConverter and stores one array per zoom level. Later calls only look up the
 * dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Application.ViewModels.Map;

namespace LorbeRel.Application.UIServices.Map;

public class ClusterInfoProvider : IClusterInfoProvider
{
    private readonly IClustersConfigurationRemoteRepository _clustersConfigurationRepository;
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    /// <summary>
    /// An empty dictionary means not filled; if the configuration has no entries it stays empty,
    /// and the fill runs again on the next call.
    /// </summary>
    private readonly Dictionary<int, Cluster[]> _clustersForZoomLevels = new();
    private readonly SemaphoreSlim _fillLock = new(1, 1);

    public ClusterInfoProvider(
        IClustersConfigurationRemoteRepository clustersConfigurationRepository,
        IMapConfigurationProvider mapConfigurationProvider)
    {
        _clustersConfigurationRepository = clustersConfigurationRepository;
        _mapConfigurationProvider = mapConfigurationProvider;
    }

    public async Task<Cluster[]> GetClustersForZoomLevel(int zoomLevel)
    {
        // Only one caller fills at a time; callers waiting here find the dictionary already filled
        // and skip the load.
        await _fillLock.WaitAsync();
        try
        {
            if (_clustersForZoomLevels.Count == 0)
            {
                await FillClusters();
            }
        }
        finally
        {
            _fillLock.Release();
        }

        if (_clustersForZoomLevels.TryGetValue(zoomLevel, out var clusters))
        {
            return clusters;
        }

        // A zoom level with no configured clusters gives an empty array rather than null.
        return [];
    }

    private async Task FillClusters()
    {
        var mapConfig = _mapConfigurationProvider.GetMapConfiguration();
        var clustersToAdd = new List<Cluster>();
        var clusterConfigs = await _clustersConfigurationRepository.GetClustersConfigurationAsync() ?? [];

        foreach (var clusterConfigurationInfo in clusterConfigs)
        {
            // Reusing the list is safe because ToArray below copies it before the next pass.
            clustersToAdd.Clear();
            foreach (var clusterInfo in clusterConfigurationInfo.Clusters)
            {
                // Out-of-range coordinates throw ArgumentException here, which propagates out of
                // GetClustersForZoomLevel.
                var mercatorPoint = CoordinateConverter.ConvertMercatorToCartesian(
                    clusterInfo.Coordinates,
                    mapConfig);
                var cartesian = new LorbeRel.Core.Models.Geo.PointDouble(mercatorPoint.X, mercatorPoint.Y);
                var cluster = new Cluster(
                    clusterConfigurationInfo.ZoomLevel,
                    clusterInfo.ClusterName ?? string.Empty,
                    cartesian,
                    clusterInfo.Size,
                    clusterInfo.ClusteredItems);
                clustersToAdd.Add(cluster);
            }

            // A zoom level appearing twice in the configuration makes Add throw ArgumentException.
            _clustersForZoomLevels.Add(clusterConfigurationInfo.ZoomLevel, clustersToAdd.ToArray());
        }
    }
}
