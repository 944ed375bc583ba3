/*
 * Base view-model for nodes in the file-sharing trees. It keeps a link to the parent node, the
 * node's name and type, and the UI flags and size that a tree row binds to. Parent, Name and
 * ItemType are set only through the constructor; the other properties are writable. All of them
 * raise a change notification only when the value actually changes.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

public abstract class ItemModelBase : PropertyChangedBase
{
    /// <summary>
    /// The parent link is the only tree structure kept here. Children are held by derived classes,
    /// and SelectableItemModel walks upward through this link.
    /// </summary>
    private ItemModelBase _parent;
    private string _name;
    private ItemType _itemType;
    private bool _isExpanded;
    private bool _isEnabled;
    private long _size;
    private bool _isOpenFileLocationOnFailEnabled;
    private bool? _isChecked;

    /// <summary>
    /// The assignments go through the private setters, so they raise notifications, although no
    /// handler can be attached yet. A null name leaves Name null and raises nothing, since both
    /// values are then null.
    /// </summary>
    public ItemModelBase(ItemModelBase parent, string name, ItemType itemType)
    {
        Parent = parent;
        Name = name;
        ItemType = itemType;
    }

    public ItemModelBase Parent
    {
        get => _parent;
        private set
        {
            if (Equals(_parent, value))
            {
                return;
            }

            _parent = value;
            NotifyOfPropertyChange();
        }
    }

    public string Name
    {
        get => _name;
        private set
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange();
        }
    }

    public ItemType ItemType
    {
        get => _itemType;
        private set
        {
            if (_itemType == value)
            {
                return;
            }

            _itemType = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded == value)
            {
                return;
            }

            _isExpanded = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Holds three states. Nullable.Equals treats two nulls as equal, so writing null over null
    /// raises nothing. SelectableItemModel hides this property behind its own field.
    /// </summary>
    public bool? IsChecked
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

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    public long Size
    {
        get => _size;
        set
        {
            if (_size == value)
            {
                return;
            }

            _size = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsOpenFileLocationOnFailEnabled
    {
        get => _isOpenFileLocationOnFailEnabled;
        set
        {
            if (_isOpenFileLocationOnFailEnabled == value)
            {
                return;
            }

            _isOpenFileLocationOnFailEnabled = value;
            NotifyOfPropertyChange();
        }
    }
}
