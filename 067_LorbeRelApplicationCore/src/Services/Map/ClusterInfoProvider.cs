/*
 * Builds and caches, per zoom level, the clusters described by the cluster configuration
 * repository, turning each cluster's geographic coordinates into map-plane points with
 * CoordinateConverter and the current map configuration. The first GetClustersForZoomLevel call
 * fills the cache lazily, and later calls read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.Map;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Application.Core.Services.Map;

public class ClusterInfoProvider : IClusterInfoProvider
{
    private readonly IClustersConfigurationRepository _clustersConfigurationRepository;
    private readonly IMapConfigurationProvider _mapConfigurationProvider;
    /// <summary>
    /// Keyed by zoom level, it holds the converted clusters for each configured level, and only
    /// FillClusters writes to it.
    /// </summary>
    private readonly Dictionary<int, Cluster[]> _clustersForZoomLevels = new();

    public ClusterInfoProvider(IClustersConfigurationRepository clustersConfigurationRepository, IMapConfigurationProvider mapConfigurationProvider)
    {
        _clustersConfigurationRepository = clustersConfigurationRepository;
        _mapConfigurationProvider = mapConfigurationProvider;
    }
    private void FillClusters()
    {
        var mapConfiguration = _mapConfigurationProvider.GetMapConfiguration();

        foreach (var clusterConfigurationInfo in _clustersConfigurationRepository.GetClustersConfiguration())
        {
            var currentClusters = new List<Cluster>(clusterConfigurationInfo.Clusters.Length);

            foreach (var clusterInfo in clusterConfigurationInfo.Clusters)
            {
                var pointInCartesianCoordinates = CoordinateConverter.ConvertMercatorToCartesian(clusterInfo.Coordinates, mapConfiguration);
                var cluster = new Cluster(
                    clusterConfigurationInfo.ZoomLevel,
                    clusterInfo.Name,
                    new PointDouble(pointInCartesianCoordinates.X, pointInCartesianCoordinates.Y),
                    clusterInfo.Size,
                    clusterInfo.IsCityCluster,
                    clusterInfo.ClusteredItems
                );
                currentClusters.Add(cluster);
            }

            // Dictionary.Add throws if two configuration entries share a zoom level.
            _clustersForZoomLevels.Add(clusterConfigurationInfo.ZoomLevel, currentClusters.ToArray());
        }
    }

    public Cluster[] GetClustersForZoomLevel(int zoomLevel)
    {
        // Emptiness is the only fill marker, so if the repository yields no configurations the
        // fill runs again on every call.
        if (_clustersForZoomLevels.Count == 0)
        {
            FillClusters();
        }

        if (_clustersForZoomLevels.TryGetValue(zoomLevel, out var clusters))
        {
            // The cached array itself is returned, so every caller for a level gets the same
            // instance.
            return clusters;
        }

        return Array.Empty<Cluster>();
    }
}
