/*
 * Backs one tab of the file-sharing transfers view. It holds the peer address, display name,
 * optional icon, tooltip and badge values that the tab header binds to, plus the tree of items
 * shown in the tab. Every settable property compares the new value with the stored one and raises
 * a change notification only when they differ, so repeated identical writes do not refresh
 * bindings. Derived tabs supply AutomationId and fill Items.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers;

public abstract class FileSharingTransfersBaseModel : Screen, ITabItemWithBadge
{
    public abstract string AutomationId { get; }

    private string _deviceIp = string.Empty;
    public string DeviceIp
    {
        get => _deviceIp;
        set
        {
            // The comparison is ordinal, so values that differ only in letter case count as a
            // change and raise a notification.
            if (string.Equals(_deviceIp, value, StringComparison.Ordinal))
            {
                return;
            }

            _deviceIp = value;
            NotifyOfPropertyChange();
        }
    }

    private string _name = string.Empty;
    public string Name
    {
        get => _name;
        set
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange();
        }
    }

    private bool _showIcon;
    public bool ShowIcon
    {
        get => _showIcon;
        set
        {
            if (_showIcon == value)
            {
                return;
            }

            _showIcon = value;
            NotifyOfPropertyChange();
        }
    }

    private IconTypes _iconType;
    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    private string _toolTipText = string.Empty;
    public string ToolTipText
    {
        get => _toolTipText;
        set
        {
            if (string.Equals(_toolTipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _toolTipText = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The badge starts in the Default state and is visible, because _badgeIsHidden defaults to
    /// false.
    /// </summary>
    private State _badgeState = State.Default;
    public State BadgeState
    {
        get => _badgeState;
        set
        {
            if (_badgeState == value)
            {
                return;
            }

            _badgeState = value;
            NotifyOfPropertyChange();
        }
    }

    private bool _badgeIsHidden;
    public bool BadgeIsHidden
    {
        get => _badgeIsHidden;
        set
        {
            if (_badgeIsHidden == value)
            {
                return;
            }

            _badgeIsHidden = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Root nodes of the tab's tree. The collection instance is fixed, so callers add and remove
    /// items instead of replacing it.
    /// </summary>
    public BindableCollection<ItemModelBase> Items { get; } = new();

    /// <summary>
    /// Recomputed from Items on every read. Nothing in this class raises a change notification for
    /// it when Items changes.
    /// </summary>
    public bool IsTreeEmpty => !Items.Any();
}
