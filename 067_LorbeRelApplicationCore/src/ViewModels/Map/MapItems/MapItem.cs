/*
 * Base map element holding position, size, state, name and an optional async action, with change
 * notifications for data binding. The constructor records the starting size in InitialWidth and
 * InitialHeight. These stay fixed while Width and Height can change later.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Map;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Map.MapItems;

public class MapItem : PropertyChangedBase
{
    private MapItemStates _state;

    private double _leftOffset;
    private double _topOffset;

    private double _width;
    private double _height;

    private string _name;

    private string _tooltipText;
    private double _tooltipWidth;
    private double _tooltipHeight;

    public MapItem(string name,
        double leftOffset,
        double topOffset,
        double height,
        double width,
        MapItemStates state)
    {
        State = state;
        InitialWidth = Width = width;
        InitialHeight = Height = height;
        Name = name;
        LeftOffset = leftOffset;
        TopOffset = topOffset;
    }

    public MapItemStates State
    {
        get => _state;
        set => Set(ref _state, value);
    }

    public void SetState(MapItemStates state)
    {
        State = state;
    }

    public string Name
    {
        get => _name;
        set => Set(ref _name, value);
    }

    public double LeftOffset
    {
        get => _leftOffset;
        set => Set(ref _leftOffset, value);
    }

    public double TopOffset
    {
        get => _topOffset;
        set => Set(ref _topOffset, value);
    }

    public double Width
    {
        get => _width;
        set => Set(ref _width, value);
    }

    public double Height
    {
        get => _height;
        set => Set(ref _height, value);
    }

    public double InitialHeight { get; }
    public double InitialWidth { get; }
    /// <summary>
    /// Null means the item has no action.
    /// </summary>
    public Func<Task>? Action { get; set; }

    /// <summary>
    /// Equality is by Name only, so two items with the same name compare equal. List lookups such
    /// as ClusterModel.Represents rely on this.
    /// </summary>
    public override bool Equals(object? obj) => obj is MapItem item && item.Name == Name;
}
