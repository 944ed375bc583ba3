/*
 * Observable base for everything placed on the map: a state, a cluster name, a tooltip, display
 * and original names, X and Y coordinates and an optional async action. Every setter returns early
 * when the value is unchanged and otherwise raises PropertyChanged. Equality is overridden so that
 * two items count as the same place when their original names match and their coordinates lie
 * within a small tolerance.
 */
using Caliburn.Micro;
using System;
using System.Threading.Tasks;

using LorbeRel.Application.Services.Map;

namespace LorbeRel.Application.ViewModels.Map.MapItems;

public class MapItem : PropertyChangedBase
{
    // Value must be greater than 0. Used to compare two points on Map
    private const double CoordinateComparisonErrorRange = 0.01;
    /// <summary>
    /// The constructor always overwrites this default with the state passed in.
    /// </summary>
    private MapItemStates _state = MapItemStates.Default;
    private string _clusterName = string.Empty;
    private string _tooltipText = string.Empty;
    private string _displayName = string.Empty;
    private string _originalName = string.Empty;
    private double _x;
    private double _y;
    private Func<Task>? _action;

    public MapItem(
        string name,
        string originalName,
        string clusterName,
        double x,
        double y,
        MapItemStates state)
    {
        State = state;
        DisplayName = name;
        OriginalName = originalName;
        ClusterName = clusterName;
        X = x;
        Y = y;
    }

    public MapItemStates State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public string ClusterName
    {
        get => _clusterName;
        set
        {
            // The comparison is ordinal, so a change of case alone counts as a change and raises a
            // notification.
            if (string.Equals(_clusterName, value, StringComparison.Ordinal))
            {
                return;
            }

            _clusterName = value;
            NotifyOfPropertyChange(nameof(ClusterName));
        }
    }

    public string TooltipText
    {
        get => _tooltipText;
        set
        {
            if (string.Equals(_tooltipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _tooltipText = value;
            NotifyOfPropertyChange(nameof(TooltipText));
        }
    }

    public string DisplayName
    {
        get => _displayName;
        set
        {
            if (string.Equals(_displayName, value, StringComparison.Ordinal))
            {
                return;
            }

            _displayName = value;
            NotifyOfPropertyChange(nameof(DisplayName));
        }
    }

    public string OriginalName
    {
        get => _originalName;
        set
        {
            if (string.Equals(_originalName, value, StringComparison.Ordinal))
            {
                return;
            }

            _originalName = value;
            NotifyOfPropertyChange(nameof(OriginalName));
        }
    }

    public double X
    {
        get => _x;
        set
        {
            // The comparison is exact, so any tiny change raises a notification, unlike Equals,
            // which tolerates differences below 0.01.
            if (_x == value)
            {
                return;
            }

            _x = value;
            NotifyOfPropertyChange(nameof(X));
        }
    }

    public double Y
    {
        get => _y;
        set
        {
            if (_y == value)
            {
                return;
            }

            _y = value;
            NotifyOfPropertyChange(nameof(Y));
        }
    }

    public Func<Task>? Action
    {
        get => _action;
        set
        {
            // Delegates compare equal when their method and target match, so assigning the same
            // delegate again does nothing.
            if (Equals(_action, value))
            {
                return;
            }

            _action = value;
            NotifyOfPropertyChange(nameof(Action));
        }
    }

    /// <summary>
    /// Goes through the State setter, so no notification is raised when the state is unchanged.
    /// </summary>
    public void SetState(MapItemStates state)
    {
        State = state;
    }

    /// <summary>
    /// Uses ordinal name equality and a strict less-than test on each axis. For example, "A" at
    /// (10.0, 5.0) equals "A" at (10.005, 5.0) but not "A" at (10.02, 5.0). State, display name and
    /// cluster name are ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is MapItem mapItem &&
               (mapItem.OriginalName == OriginalName
                && Math.Abs(mapItem.X - X) < CoordinateComparisonErrorRange
                && Math.Abs(mapItem.Y - Y) < CoordinateComparisonErrorRange);
    }
}
