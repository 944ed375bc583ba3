/*
 * Holds one option of a combo button. It extends LocalizableEnumListEntry with a VPN connection
 * entry, a duration and left/right icon settings. Each settable property raises a change
 * notification only when its value actually changes.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Common;
using LorbeRel.Core.Enums;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN;

public class ComboButtonEntry : LocalizableEnumListEntry
{
    private int _duration;

    /// <summary>
    /// The same VPNConnectionEntry goes to the base class and is also kept here for
    /// VPNConnectionEntry.
    /// </summary>
    public ComboButtonEntry(ITranslationProvider translationProvider, VPNConnectionEntry vpnConnectionEntry, int duration) : base(translationProvider, vpnConnectionEntry)
    {
        // The value goes through the setter, and _duration starts at 0. A duration of 0 therefore
        // raises no change notification during construction.
        Duration = duration;

        VPNConnectionEntry = vpnConnectionEntry;
    }

    public int Duration
    {
        get => _duration;
        set
        {
            if (_duration == value)
            {
                return;
            }

            _duration = value;
            NotifyOfPropertyChange(() => Duration);
        }
    }

    private bool _showLeftIcon;
    /// <summary>
    /// The visibility flags are separate from the icon type properties, so a type can be set while
    /// its icon stays hidden.
    /// </summary>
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
            NotifyOfPropertyChange(() => ShowLeftIcon);
        }
    }

    private bool _showRightIcon;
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
            NotifyOfPropertyChange(() => ShowRightIcon);
        }
    }

    private IconTypes _leftIconType;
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
            NotifyOfPropertyChange(() => LeftIconType);
        }
    }

    private FlagType _leftFlagIconType;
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
            NotifyOfPropertyChange(() => LeftFlagIconType);
        }
    }

    private IconTypes _rightIconType;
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
            NotifyOfPropertyChange(() => RightIconType);
        }
    }
    /// <summary>
    /// Get-only, so it is fixed to the instance passed to the constructor.
    /// </summary>
    public VPNConnectionEntry VPNConnectionEntry { get; }
}
