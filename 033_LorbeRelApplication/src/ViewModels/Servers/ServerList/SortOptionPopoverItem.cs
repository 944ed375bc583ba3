/*
 * Describes one entry in the sort options popover: its label's translation key, its sort type, its
 * group, whether it is selected and the command it runs. Each setter stores a new value and
 * notifies bindings only when the value differs. NotifyOfPropertyChange is called with no
 * argument, so it reports the calling property's name.
 */
using System.Windows.Input;
using Caliburn.Micro;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class SortOptionPopoverItem : PropertyChangedBase
{
    private TranslationKeys _textKey;
    private ServerListSortType _type;
    private bool _isSelected;
    private ServerListSortGroup _group;
    private ICommand? _command;

    /// <summary>
    /// TextKey, Type, IsSelected and Group are required, so every initializer must set them;
    /// Command may stay null.
    /// </summary>
    public required TranslationKeys TextKey
    {
        get => _textKey;
        set
        {
            if (_textKey == value)
            {
                return;
            }

            _textKey = value;
            NotifyOfPropertyChange();
        }
    }

    public required ServerListSortType Type
    {
        get => _type;
        set
        {
            if (_type == value)
            {
                return;
            }

            _type = value;
            NotifyOfPropertyChange();
        }
    }

    public required bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value)
            {
                return;
            }

            _isSelected = value;
            NotifyOfPropertyChange();
        }
    }

    public required ServerListSortGroup Group
    {
        get => _group;
        set
        {
            if (_group == value)
            {
                return;
            }

            _group = value;
            NotifyOfPropertyChange();
        }
    }
    
    public ICommand? Command
    {
        get => _command;
        set
        {
            // Equals is used rather than reference comparison, so a command object that reports
            // itself equal to the current one raises no notification.
            if (Equals(_command, value))
            {
                return;
            }

            _command = value;
            NotifyOfPropertyChange();
        }
    }
}
