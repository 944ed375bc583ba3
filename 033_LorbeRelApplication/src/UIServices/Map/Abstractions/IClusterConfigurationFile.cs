/*
 * Reads and writes cluster configuration entries in the file whose path is given to SetSource.
 */
namespace LorbeRel.Application.UIServices.Map.Abstractions;

public interface IClusterConfigurationFile
{
    void SetSource(string filePath);
    ClusterConfigurationInfo[] Read();
    void Write(ClusterConfigurationInfo[] config);
}
