/*
 * Base view model for one list row, holding the row's text and which icons show on its left and
 * right, with a flag variant for the left side. Every setter compares against the stored value
 * first and raises a change notification only when the value differs, so bound views update only
 * on real changes.
 */
using System;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Lists;

namespace LorbeRel.Application.ViewModels.Common;

public class ListEntryBase : PropertyChangedBase, IListEntry
{
    private bool _showLeftIcon;
    private bool _showRightIcon;
    private IconTypes _leftIconType;
    private FlagType _leftFlagIconType;
    private IconTypes _rightIconType;
    private string _text;

    public bool ShowLeftIcon
    {
        get => _showLeftIcon;
        set
        {
            if (_showLeftIcon == value)
            {
                return;
            }

            _showLeftIcon = value;
            NotifyOfPropertyChange(nameof(ShowLeftIcon));
        }
    }

    public bool ShowRightIcon
    {
        get => _showRightIcon;
        set
        {
            if (_showRightIcon == value)
            {
                return;
            }

            _showRightIcon = value;
            NotifyOfPropertyChange(nameof(ShowRightIcon));
        }
    }

    public IconTypes LeftIconType
    {
        get => _leftIconType;
        set
        {
            if (_leftIconType == value)
            {
                return;
            }

            _leftIconType = value;
            NotifyOfPropertyChange(nameof(LeftIconType));
        }
    }

    public FlagType LeftFlagIconType
    {
        get => _leftFlagIconType;
        set
        {
            if (_leftFlagIconType == value)
            {
                return;
            }

            _leftFlagIconType = value;
            NotifyOfPropertyChange(nameof(LeftFlagIconType));
        }
    }

    public IconTypes RightIconType
    {
        get => _rightIconType;
        set
        {
            if (_rightIconType == value)
            {
                return;
            }

            _rightIconType = value;
            NotifyOfPropertyChange(nameof(RightIconType));
        }
    }

    public string Text
    {
        get => _text;
        set
        {
            // Ordinal comparison, so a difference only in case still updates Text and notifies.
            if (string.Equals(_text, value, StringComparison.Ordinal))
            {
                return;
            }

            _text = value;
            NotifyOfPropertyChange(nameof(Text));
        }
    }

    /// <summary>
    /// Returns Text, so anything that turns the entry into a string, such as a list showing items
    /// without a template, displays the row text. The result is null until Text is set.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
}
