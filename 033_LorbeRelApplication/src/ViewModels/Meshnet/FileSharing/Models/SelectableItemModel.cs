/*
 * Node of a checkable file tree that keeps each parent's check state in step with its children.
 * Setting IsChecked to true or false pushes the value down to every child, then recomputes each
 * ancestor: an ancestor takes that value when all its children agree, and becomes null when they
 * differ. Each node subscribes to its own PropertyChanged in the constructor, so every assignment,
 * including those made during propagation, runs this logic again on the node that was assigned.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LorbeRel.Application.ViewModels.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

public class SelectableItemModel : ItemModelBase
{
    private bool? _isChecked;
    private Guid _transfer;

    public SelectableItemModel(SelectableItemModel parent, string name, string fullPath, string id, ItemType itemType)
        : base(parent, name, itemType)
    {
        FullPath = fullPath;
        Id = id;
        PropertyChanged += OnPropertyChanged;
    }

    public ObservableCollection<SelectableItemModel> Children { get; } = new();

    /// <summary>
    /// Hides the base IsChecked with a separate field. Code that holds the node as ItemModelBase
    /// reads and writes a different value from this one.
    /// </summary>
    public new bool? IsChecked
    {
        get => _isChecked;
        set
        {
            if (Nullable.Equals(_isChecked, value))
            {
                return;
            }

            _isChecked = value;
            NotifyOfPropertyChange();
        }
    }

    public Guid Transfer
    {
        get => _transfer;
        set
        {
            if (_transfer == value)
            {
                return;
            }

            _transfer = value;
            NotifyOfPropertyChange();
        }
    }

    public string Id { get; }

    public string FullPath { get; }

    /// <summary>
    /// A null value stops here, so an ancestor that turns null does not overwrite its children.
    /// </summary>
    private void UpdateIsChecked(bool? value)
    {
        if (!value.HasValue)
        {
            return;
        }

        foreach (var item in Children)
        {
            item.IsChecked = value;
        }

        foreach (var parent in GetParents(Parent))
        {
            var hasSameValue = HasSameValue(parent.Children);

            if (hasSameValue && parent.Children.Count == 0)
            {
                parent.IsChecked = value;
            }
            else
            {
                // For example, children checked true, true and false make HasSameValue false, so
                // the parent becomes null. If all three are true, the parent becomes true.
                parent.IsChecked = hasSameValue ? parent.Children[0].IsChecked : null;
            }
        }
    }

    /// <summary>
    /// Returns true for an empty list and false when the first child is null. Otherwise it returns
    /// true only when every child equals the first.
    /// </summary>
    public static bool HasSameValue(System.Collections.Generic.IList<SelectableItemModel> children)
    {
        if (children.Count == 0)
        {
            return true;
        }

        var firstValue = children[0].IsChecked;
        return firstValue.HasValue && children.All(c => c.IsChecked == firstValue);
    }

    /// <summary>
    /// Returns an empty array when the direct parent is not a SelectableItemModel or has no
    /// children. Otherwise it lists that parent and each of its ancestors up to the root, nearest
    /// first.
    /// </summary>
    private static SelectableItemModel[] GetParents(ItemModelBase parent)
    {
        if (parent is not SelectableItemModel selectableItemModel || selectableItemModel.Children.Count == 0)
        {
            return Array.Empty<SelectableItemModel>();
        }

        var list = new System.Collections.Generic.List<SelectableItemModel>();

        while (selectableItemModel is not null)
        {
            list.Add(selectableItemModel);
            selectableItemModel = selectableItemModel.Parent as SelectableItemModel;
        }

        return list.ToArray();
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IsChecked))
        {
            UpdateIsChecked(IsChecked);
        }
    }
}
