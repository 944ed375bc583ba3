/*
 * Holds one named group header for the file-transfer list, built by TransferGroupHelper and kept
 * under Key so the helper can reuse it. Name, IsExpandable and Type can be set only during object
 * initialization, and IsExpanded is the only value that changes later. Every setter returns early
 * when the value is unchanged, so a notification fires only on a real change.
 */
using LorbeRel.Resources;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

public class CommonTransferGroup(string key) : PropertyChangedBase, ITransferGroup
{
    private bool _isExpanded;
    private readonly string _name = string.Empty;
    /// <summary>
    /// Defaults to true, so an initializer that passes true hits the early return and raises
    /// nothing; only a false value is stored and notified.
    /// </summary>
    private readonly bool _isExpandable = true;
    private readonly TransferGroupType _type;

    public string Key { get; } = key;

    public string Name
    {
        get => _name;
        init
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange(nameof(Name));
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

    public bool IsExpandable
    {
        get => _isExpandable;
        init
        {
            if (_isExpandable == value)
            {
                return;
            }

            _isExpandable = value;
            NotifyOfPropertyChange(nameof(IsExpandable));
        }
    }

    public TransferGroupType Type
    {
        get => _type;
        init
        {
            if (_type == value)
            {
                return;
            }

            _type = value;
            NotifyOfPropertyChange(nameof(Type));
        }
    }
}
