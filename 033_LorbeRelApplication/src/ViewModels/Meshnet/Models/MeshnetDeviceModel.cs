/*
 * Wraps a MeshnetDevice in a bindable view model for one mesh peer. Read-only properties such as
 * MagicDns, DeviceIp and Identifier read straight from the wrapped device. The permission, online,
 * routing, nickname and display-name values are copied from the device once in the constructor and
 * then change on their own; transfer and selection flags start at their defaults. Each setter
 * raises a change notification only when the value really changes. A shared static empty instance
 * acts as a placeholder, and equality between models, including the IsEmpty check, compares
 * Identifier only.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.ViewModels.Meshnet.Models;

[DataTemplate(nameof(MeshnetDeviceModel))]
public class MeshnetDeviceModel : PropertyChangedBase, IConnectionTarget
{
    /// <summary>
    /// Built through the three-argument constructor, so IsCurrent,
    /// LocalNetworkAccessFeatureConfigEnabled and IsPeerRenamingEnabled are all false on the
    /// placeholder.
    /// </summary>
    private static readonly MeshnetDeviceModel _empty =
        new(new MeshnetDevice(), false, false);

    private MeshnetDevice _device;

    public MeshnetDevice Device
    {
        get => this._device;
        // The setter is internal, so only this assembly can swap the device. It raises
        // notifications for every property that reads from the device and for Device itself last.
        // Anyone adding a forwarding property must add it to this list, or bound views will keep
        // showing the old value. Replacing the device does not refresh the copied flags, Nickname
        // or DeviceDisplayName; they keep their earlier values until set separately.
        internal set
        {
            // Uses MeshnetDevice's own Equals. An equal device leaves the field alone and raises
            // nothing.
            if (Equals(this._device, value))
            {
                return;
            }

            this._device = value;
            this.NotifyOfPropertyChange(nameof(this.MagicDns));
            this.NotifyOfPropertyChange(nameof(this.DeviceIp));
            this.NotifyOfPropertyChange(nameof(this.Email));
            this.NotifyOfPropertyChange(nameof(this.DeviceType));
            this.NotifyOfPropertyChange(nameof(this.PublicKey));
            this.NotifyOfPropertyChange(nameof(this.Identifier));
            this.NotifyOfPropertyChange(nameof(this.IsEmpty));
            this.NotifyOfPropertyChange(nameof(this.IsTrafficRoutingSupported));
            this.NotifyOfPropertyChange(nameof(this.IsLocalNetworkAccessSupported));
            this.NotifyOfPropertyChange(nameof(this.IsLocal));
            this.NotifyOfPropertyChange(nameof(this.Device));
        }
    }

    private ConnectionState _connectionState;

    public ConnectionState ConnectionState
    {
        get => this._connectionState;
        set
        {
            if (EqualityComparer<ConnectionState>.Default.Equals(this._connectionState, value))
            {
                return;
            }

            this._connectionState = value;
            this.NotifyOfPropertyChange(nameof(this.ConnectionState));
        }
    }

    /// <summary>
    /// Set only by the three-argument constructor. The two-argument constructor always passes
    /// false.
    /// </summary>
    public bool LocalNetworkAccessFeatureConfigEnabled { get; }

    private bool _connectingToPeer;

    public bool ConnectingToPeer
    {
        get => this._connectingToPeer;
        set
        {
            if (this._connectingToPeer == value)
            {
                return;
            }

            this._connectingToPeer = value;
            this.NotifyOfPropertyChange(nameof(this.ConnectingToPeer));
        }
    }

    private bool _routingTrafficTroughPeer;

    public bool IsRoutingTrafficTrough
    {
        get => this._routingTrafficTroughPeer;
        set
        {
            if (this._routingTrafficTroughPeer == value)
            {
                return;
            }

            this._routingTrafficTroughPeer = value;
            this.NotifyOfPropertyChange(nameof(this.IsRoutingTrafficTrough));
        }
    }

    /// <summary>
    /// These forwarding properties have no backing field. Their change notifications come only from
    /// the Device setter.
    /// </summary>
    public string MagicDns => this.Device.MagicDns;

    public string DeviceIp => this.Device.DeviceIp;

    public string Email => this.Device.Email;

    public DeviceType DeviceType => this.Device.DeviceType;

    public string PublicKey => this.Device.PublicKey;

    public string Identifier => this.Device.Identifier;

    private bool _allowIncomingConnections;

    public bool AllowIncomingConnections
    {
        get => this._allowIncomingConnections;
        set
        {
            if (this._allowIncomingConnections == value)
            {
                return;
            }

            this._allowIncomingConnections = value;
            this.NotifyOfPropertyChange(nameof(this.AllowIncomingConnections));
        }
    }

    private bool _allowOutgoingConnections;

    public bool AllowOutgoingConnections
    {
        get => this._allowOutgoingConnections;
        set
        {
            if (this._allowOutgoingConnections == value)
            {
                return;
            }

            this._allowOutgoingConnections = value;
            this.NotifyOfPropertyChange(nameof(this.AllowOutgoingConnections));
        }
    }

    private bool _peerAllowsTrafficRouting;

    public bool PeerAllowsTrafficRouting
    {
        get => this._peerAllowsTrafficRouting;
        set
        {
            if (this._peerAllowsTrafficRouting == value)
            {
                return;
            }

            this._peerAllowsTrafficRouting = value;
            this.NotifyOfPropertyChange(nameof(this.PeerAllowsTrafficRouting));
        }
    }

    private bool _allowPeerLocalNetworkAccess;

    public bool AllowPeerLocalNetworkAccess
    {
        get => this._allowPeerLocalNetworkAccess;
        set
        {
            if (this._allowPeerLocalNetworkAccess == value)
            {
                return;
            }

            this._allowPeerLocalNetworkAccess = value;
            this.NotifyOfPropertyChange(nameof(this.AllowPeerLocalNetworkAccess));
        }
    }

    private bool _peerAllowsLocalNetworkAccess;

    public bool PeerAllowsLocalNetworkAccess
    {
        get => this._peerAllowsLocalNetworkAccess;
        set
        {
            if (this._peerAllowsLocalNetworkAccess == value)
            {
                return;
            }

            this._peerAllowsLocalNetworkAccess = value;
            this.NotifyOfPropertyChange(nameof(this.PeerAllowsLocalNetworkAccess));
        }
    }

    private bool _allowPeerTrafficRouting;

    public bool AllowPeerTrafficRouting
    {
        get => this._allowPeerTrafficRouting;
        set
        {
            if (this._allowPeerTrafficRouting == value)
            {
                return;
            }

            this._allowPeerTrafficRouting = value;
            this.NotifyOfPropertyChange(nameof(this.AllowPeerTrafficRouting));
        }
    }

    public bool IsTrafficRoutingSupported => this.Device.IsTrafficRoutingSupported;

    public bool IsLocalNetworkAccessSupported => this.Device.IsLocalNetworkAccessSupported;

    public bool IsLocal => this.Device.IsLocal;

    /// <summary>
    /// Set only by the two-argument constructor. Instances built any other way report false.
    /// </summary>
    public bool IsCurrent { get; }

    private bool _isOnline;

    public bool IsOnline
    {
        get => this._isOnline;
        set
        {
            if (this._isOnline == value)
            {
                return;
            }

            this._isOnline = value;
            this.NotifyOfPropertyChange(nameof(this.IsOnline));
        }
    }

    private bool _isRouting;

    public bool IsRouting
    {
        get => this._isRouting;
        set
        {
            if (this._isRouting == value)
            {
                return;
            }

            this._isRouting = value;
            this.NotifyOfPropertyChange(nameof(this.IsRouting));
        }
    }

    private bool _peerAllowsSendFiles;

    public bool PeerAllowsSendFiles
    {
        get => this._peerAllowsSendFiles;
        set
        {
            if (this._peerAllowsSendFiles == value)
            {
                return;
            }

            this._peerAllowsSendFiles = value;
            this.NotifyOfPropertyChange(nameof(this.PeerAllowsSendFiles));
        }
    }

    private bool _allowPeerSendFiles;

    public bool AllowPeerSendFiles
    {
        get => this._allowPeerSendFiles;
        set
        {
            if (this._allowPeerSendFiles == value)
            {
                return;
            }

            this._allowPeerSendFiles = value;
            this.NotifyOfPropertyChange(nameof(this.AllowPeerSendFiles));
        }
    }

    private bool _alwaysAcceptFiles;

    public bool AlwaysAcceptFiles
    {
        get => this._alwaysAcceptFiles;
        set
        {
            if (this._alwaysAcceptFiles == value)
            {
                return;
            }

            this._alwaysAcceptFiles = value;
            this.NotifyOfPropertyChange(nameof(this.AlwaysAcceptFiles));
        }
    }

    /// <summary>
    /// Goes through the overloaded == operator, so this compares Identifier, not the reference. Any
    /// model whose Identifier matches the placeholder's is reported as empty, not just the
    /// placeholder itself.
    /// </summary>
    public bool IsEmpty => this == _empty;

    /// <summary>
    /// Every call returns the same shared instance. State set on it, for example IsSelected, is
    /// seen by every caller.
    /// </summary>
    public static MeshnetDeviceModel Empty() => _empty;

    private bool _isPeerRenamingEnabled;

    public bool IsPeerRenamingEnabled
    {
        get => this._isPeerRenamingEnabled;
        set
        {
            if (this._isPeerRenamingEnabled == value)
            {
                return;
            }

            this._isPeerRenamingEnabled = value;
            this.NotifyOfPropertyChange(nameof(this.IsPeerRenamingEnabled));
        }
    }

    private string _nickname;

    public string Nickname
    {
        get => this._nickname;
        set
        {
            // Ordinal comparison. Null equals null, and a change in letter case alone counts as a
            // change and notifies.
            if (string.Equals(this._nickname, value, StringComparison.Ordinal))
            {
                return;
            }

            this._nickname = value;
            this.NotifyOfPropertyChange(nameof(this.Nickname));
        }
    }

    private bool _isSelected;

    public bool IsSelected
    {
        get => this._isSelected;
        set
        {
            if (this._isSelected == value)
            {
                return;
            }

            this._isSelected = value;
            this.NotifyOfPropertyChange(nameof(this.IsSelected));
        }
    }

    private bool _isFileSent;

    public bool IsFileSent
    {
        get => this._isFileSent;
        set
        {
            if (this._isFileSent == value)
            {
                return;
            }

            this._isFileSent = value;
            this.NotifyOfPropertyChange(nameof(this.IsFileSent));
        }
    }

    private bool _isFavorite;

    public bool IsFavorite
    {
        get => this._isFavorite;
        set
        {
            if (this._isFavorite == value)
            {
                return;
            }

            this._isFavorite = value;
            this.NotifyOfPropertyChange(nameof(this.IsFavorite));
        }
    }

    /// <summary>
    /// Drop-area and transfer state kept by MeshnetDeviceModelDropStateManager.
    /// </summary>
    private string[] _lastSentFiles = Array.Empty<string>();

    /// <summary>
    /// Compares array references only. A new array with the same contents still notifies. Changing
    /// the existing array in place raises nothing.
    /// </summary>
    public string[] LastSentFiles
    {
        get => this._lastSentFiles;
        set
        {
            if (this._lastSentFiles == value)
            {
                return;
            }

            this._lastSentFiles = value;
            this.NotifyOfPropertyChange(nameof(this.LastSentFiles));
        }
    }

    private bool _isDropAreaUpdated;

    public bool IsDropAreaUpdated
    {
        get => this._isDropAreaUpdated;
        set
        {
            if (this._isDropAreaUpdated == value)
            {
                return;
            }

            this._isDropAreaUpdated = value;
            this.NotifyOfPropertyChange(nameof(this.IsDropAreaUpdated));
        }
    }

    private bool _anyTransfers;

    public bool AnyTransfers
    {
        get => this._anyTransfers;
        set
        {
            if (this._anyTransfers == value)
            {
                return;
            }

            this._anyTransfers = value;
            this.NotifyOfPropertyChange(nameof(this.AnyTransfers));
        }
    }

    private bool _anyPendingTransfers;

    public bool AnyPendingTransfers
    {
        get => this._anyPendingTransfers;
        set
        {
            if (this._anyPendingTransfers == value)
            {
                return;
            }

            this._anyPendingTransfers = value;
            this.NotifyOfPropertyChange(nameof(this.AnyPendingTransfers));
        }
    }

    private double _progressBarValue;

    public double ProgressBarValue
    {
        get => this._progressBarValue;
        set
        {
            // Exact double comparison. Because NaN never equals NaN, assigning NaN again notifies
            // each time.
            if (this._progressBarValue == value)
            {
                return;
            }

            this._progressBarValue = value;
            this.NotifyOfPropertyChange(nameof(this.ProgressBarValue));
        }
    }

    private string _deviceDisplayName;

    public string DeviceDisplayName
    {
        get => this._deviceDisplayName;
        set
        {
            if (string.Equals(this._deviceDisplayName, value, StringComparison.Ordinal))
            {
                return;
            }

            this._deviceDisplayName = value;
            this.NotifyOfPropertyChange(nameof(this.DeviceDisplayName));
        }
    }

    /// <summary>
    /// Chains to the full constructor with both feature flags false, then records whether this is
    /// the current device.
    /// </summary>
    public MeshnetDeviceModel(MeshnetDevice device, bool isCurrent)
        : this(device, false, false)
    {
        this.IsCurrent = isCurrent;
    }

    /// <summary>
    /// The device must not be null. A null device skips the Device setter, because Equals(null,
    /// null) is true, and then the first device.AllowIncomingConnections read throws. Device is
    /// assigned first so that the copies below and GetDeviceDisplayName work from the same device.
    /// No outside handler can be attached yet, so the notifications raised here reach no bound
    /// view.
    /// </summary>
    public MeshnetDeviceModel(MeshnetDevice device, bool localNetworkAccessFeatureConfigEnabled, bool isPeerRenamingEnabled)
    {
        this.Device = device;
        this.LocalNetworkAccessFeatureConfigEnabled = localNetworkAccessFeatureConfigEnabled;
        this.IsPeerRenamingEnabled = isPeerRenamingEnabled;

        this.AllowIncomingConnections = device.AllowIncomingConnections;
        this.AllowOutgoingConnections = device.AllowOutgoingConnections;
        this.PeerAllowsTrafficRouting = device.PeerAllowsTrafficRouting;
        this.PeerAllowsLocalNetworkAccess = device.PeerAllowsLocalNetworkAccess;
        this.AllowPeerTrafficRouting = device.AllowPeerTrafficRouting;
        this.AllowPeerLocalNetworkAccess = device.AllowPeerLocalNetworkAccess;
        this.IsOnline = device.IsOnline;
        this.PeerAllowsSendFiles = device.PeerAllowsSendFiles;
        this.AllowPeerSendFiles = device.AllowPeerSendFiles;
        this.IsRoutingTrafficTrough = device.IsRoutingTrafficTrough;
        this.AlwaysAcceptFiles = device.AlwaysAcceptFiles;
        this.Nickname = device.Nickname;
        this.DeviceDisplayName = device.GetDeviceDisplayName();
    }

    /// <summary>
    /// Two non-null models are equal when their Identifier strings match by ordinal comparison,
    /// whatever their other state. Two nulls are equal, and one null with one non-null is not.
    /// Collections that use Equals or GetHashCode instead of == are not affected by this operator.
    /// </summary>
    public static bool operator ==(MeshnetDeviceModel a, MeshnetDeviceModel b)
    {
        return (a is null && b is null) ||
               (a is not null && b is not null && a.Identifier == b.Identifier);
    }

    public static bool operator !=(MeshnetDeviceModel a, MeshnetDeviceModel b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Delegates to the wrapped device, so the answer follows whichever device Device holds now.
    /// </summary>
    public bool HasValidIp()
    {
        return this.Device.HasValidIp();
    }
}
