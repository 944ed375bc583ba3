/*
 * Wraps a JSON file of cluster configuration arrays whose path is given later through SetSource;
 * until then Read yields an empty array and Write throws.
 */
using System.IO;
using LorbeRel.Application.UIServices.Map.Abstractions;
using LorbeRel.Infrastructure.Common;

namespace LorbeRel.Application.UIServices.Map;

public class ClusterConfigurationJsonFile : IClusterConfigurationFile
{
    private JsonFile<ClusterConfigurationInfo[]>? _clustersConfigurationFile;

    public void SetSource(string filePath)
    {
        _clustersConfigurationFile = new JsonFile<ClusterConfigurationInfo[]>(filePath);
    }

    public ClusterConfigurationInfo[] Read()
    {
        // Both a missing source and a null result from the file read give an empty array, so
        // callers never receive null.
        return _clustersConfigurationFile?.Read() ?? [];
    }

    public void Write(ClusterConfigurationInfo[] config)
    {
        if (_clustersConfigurationFile is null)
        {
            throw new FileNotFoundException("Map cluster configuration cache file location is not set");
        }

        _clustersConfigurationFile?.Write(config);
    }
}
