/*
 * A ClusterModel that adds no members and differs only by its runtime type.
 */
namespace LorbeRel.Application.ViewModels.Map.MapItems;

public class BigClusterModel(string clusterName, double x, double y) : ClusterModel(clusterName, x, y);
