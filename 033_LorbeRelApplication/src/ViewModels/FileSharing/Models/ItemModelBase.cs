/*
 * An abstract base for nodes in a tree that can be checked and expanded, with change notification
 * for binding. Parent, Name and ItemType are fixed by the constructor through private setters,
 * while IsExpanded, IsChecked and IsEnabled stay writable. Every setter returns early when the
 * value is unchanged, so notifications fire only on real changes.
 */
using Caliburn.Micro;
namespace LorbeRel.Application.ViewModels.FileSharing.Models
{
    public abstract class ItemModelBase : PropertyChangedBase
    {
        private ItemModelBase _parent;
        private string _name;
        private ItemType _itemType;
        private bool _isExpanded;
        private bool? _isChecked;
        private bool _isEnabled;

        /// <summary>
        /// Assigns through the property setters, so the notifications for these three values fire
        /// during construction, before outside code has a reference to subscribe with.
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
                // Uses object.Equals, so the same node, or one whose Equals says it matches,
                // counts as no change.
                if (Equals(_parent, value))
                {
                    return;
                }

                _parent = value;
                NotifyOfPropertyChange(nameof(Parent));
            }
        }

        public string Name
        {
            get => _name;
            private set
            {
                // The comparison is ordinal and case-sensitive, so renaming file to File counts as
                // a change and notifies.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange(nameof(Name));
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
                NotifyOfPropertyChange(nameof(ItemType));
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
                NotifyOfPropertyChange(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether element is checked.
        /// <see langword="true"/> if element is checked.
        /// <see langword="false"/> if element is not checked.
        /// <see langword="null"/> if element is partially checked.
        /// </summary>
        public bool? IsChecked
        {
            get => _isChecked;
            set
            {
                // A nullable comparison treats null as equal only to null, so moving from null to
                // false or to true does notify.
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                NotifyOfPropertyChange(nameof(IsChecked));
            }
        }

        public bool IsEnabled
        {
            // Defaults to false until a caller enables the item.
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                NotifyOfPropertyChange(nameof(IsEnabled));
            }
        }
    }
}
