/*
 * Map item that stands for a group of other map items, kept in one list. It passes empty name and
 * original name and the Default state to MapItem, so only the cluster name and position identify
 * it. Zoomable and ClustersAllCities raise change notifications only when their value actually
 * changes.
 */
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Application.ViewModels.Map.MapItems;

public class ClusterModel : MapItem, IRepresentOtherMapItems
{
    private bool _zoomable;
    private bool _clustersAllCities;

    public ClusterModel(string clusterName, double x, double y)
        : base(string.Empty, string.Empty, clusterName, x, y, Services.Map.MapItemStates.Default)
    {
        ClusteredLocations = new List<MapItem>();
    }

    public List<MapItem> ClusteredLocations { get; }

    /// <summary>
    /// List.Contains falls back to the MapItem.Equals override, so an item matches when its
    /// original name is equal and it lies within 0.01 on both axes of a listed item, even if it is
    /// a different instance.
    /// </summary>
    public bool Represents(MapItem mapItem)
    {
        return ClusteredLocations.Contains(mapItem);
    }

    /// <summary>
    /// Returns the same list instance as ClusteredLocations, so changes made through either one are
    /// visible through both.
    /// </summary>
    public IList<MapItem> RepresentedItems => ClusteredLocations;

    public bool Zoomable
    {
        get => _zoomable;
        set
        {
            if (_zoomable == value)
            {
                return;
            }

            _zoomable = value;
            NotifyOfPropertyChange(nameof(Zoomable));
        }
    }

    public bool ClustersAllCities
    {
        get => _clustersAllCities;
        set
        {
            if (_clustersAllCities == value)
            {
                return;
            }

            _clustersAllCities = value;
            NotifyOfPropertyChange(nameof(ClustersAllCities));
        }
    }
}
