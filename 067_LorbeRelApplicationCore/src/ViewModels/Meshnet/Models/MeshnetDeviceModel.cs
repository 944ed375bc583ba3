/*
 * Wraps a MeshnetDevice for UI binding. Identity values such as MagicDns, DeviceIp and PublicKey
 * are read straight from the device, while permission flags, online state and derived values live
 * in fields so they can change and raise PropertyChanged. Setting a permission flag recomputes a
 * derived type (connection, traffic routing or local network access), and that type's setter then
 * notifies the matching status icon property. Setting IsOnline cascades into OsType, which in turn
 * refreshes TranslatedOs. ExecuteTrafficRoutingConnection hands the model to subscribers as a
 * message, and MeshnetNewItemListMessage bundles an array of models with a bindable collection.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Meshnet;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Models
{
    /// <summary>
    /// Wrapper for <see cref="MeshnetDevice"/>, with PropertyChanged events.
    /// </summary>
    public class MeshnetDeviceModel : PropertyChangedBase, IMeshnetDeviceModel
    {
        /// <summary>
        /// Source device; the read-only identity and capability properties delegate to it on every
        /// read, so they never raise change notifications.
        /// </summary>
        private readonly MeshnetDevice _device;
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// Backing fields for the mutable state; the three derived types are written only through
        /// their private setters, which also notify the matching status icon.
        /// </summary>
        private MeshnetConnectionType _connectionType;
        private MeshnetTrafficRoutingType _trafficRoutingType;
        private bool _allowIncomingConnections;
        private bool _allowOutgoingConnections;
        private bool _allowPeerTrafficRouting;
        private bool _allowPeerLocalNetworkAccess;
        private bool _peerAllowsTrafficRouting;
        private bool _peerAllowsLocalNetworkAccess;
        private bool _isRouting;
        private bool _isOnline;
        private IconTypes _osType;
        private string _connectionTypeTooltip;
        private string _trafficRoutingTooltip;
        private string _localNetworkAccessTooltip;
        private MeshnetLocalNetworkType _localNetworkAccessType;
        private bool _isRoutingTrafficTrough;
        private string _translatedStatus;
        private bool _connectingToPeer;
        private string _translatedOs;

        public MeshnetDeviceModel(MeshnetDevice device, IEventFacade eventFacade, bool isFcLocalNetworkAccessSupported)
        {
            _device = device;
            _eventFacade = eventFacade;
            IsFcLocalNetworkAccessSupported = isFcLocalNetworkAccessSupported;

            // The device's ConnectionType is stored first, but the two setters below each
            // recompute it with UpdateConnectionType, so the final value follows the flags; for
            // example incoming true and outgoing false ends as Inbound.
            ConnectionType = device.ConnectionType;
            AllowIncomingConnections = device.AllowIncomingConnections;
            AllowOutgoingConnections = device.AllowOutgoingConnections;
            // Either flag of a traffic-routing or local-network pair recomputes its derived type;
            // the first assignment runs with its partner flag still false, and the second gives
            // the final value from both.
            PeerAllowsTrafficRouting = device.PeerAllowsTrafficRouting;
            PeerAllowsLocalNetworkAccess = device.PeerAllowsLocalNetworkAccess;
            AllowPeerTrafficRouting = device.AllowPeerTrafficRouting;
            AllowPeerLocalNetworkAccess = device.AllowPeerLocalNetworkAccess;
            // The IsOnline setter also sets OsType and TranslatedStatus.
            IsOnline = device.IsOnline;

            // Repeats the icon selection the IsOnline setter has just made.
            OsType = MeshnetDeviceHelper.SelectIconTypeForDevice(IsOnline, _device.DeviceType);
            // Tooltips are computed only here, after the flags and derived types above are in
            // place; later flag changes do not recompute them.
            ConnectionTypeTooltip = MeshnetDeviceHelper.ConnectionStatusTooltip(AllowIncomingConnections, AllowOutgoingConnections);
            TrafficRoutingTooltip = MeshnetDeviceHelper.TrafficRoutingStatusTooltip(TrafficRoutingType);
            LocalNetworkAccessTooltip = MeshnetDeviceHelper.LocalNetworkStatusTooltip(LocalNetworkAccessType);
        }

        /// <summary>
        /// Passed to MeshnetDeviceHelper.LocalNetworkAccessType along with the device's own support
        /// flag and both local-network permission flags.
        /// </summary>
        public bool IsFcLocalNetworkAccessSupported { get; }

        public string TranslatedOs
        {
            get => _translatedOs;
            set => Set(ref _translatedOs, value);
        }

        public bool ConnectingToPeer
        {
            get => _connectingToPeer;
            set => Set(ref _connectingToPeer, value);
        }

        public bool IsRoutingTrafficTrough
        {
            get => _isRoutingTrafficTrough;
            set => Set(ref _isRoutingTrafficTrough, value);
        }

        public string TranslatedStatus
        {
            get => _translatedStatus;
            set => Set(ref _translatedStatus, value);
        }

        public string LocalNetworkAccessTooltip
        {
            get => _localNetworkAccessTooltip;
            set => Set(ref _localNetworkAccessTooltip, value);
        }

        public string TrafficRoutingTooltip
        {
            get => _trafficRoutingTooltip;
            set => Set(ref _trafficRoutingTooltip, value);
        }

        public string ConnectionTypeTooltip
        {
            get => _connectionTypeTooltip;
            set => Set(ref _connectionTypeTooltip, value);
        }

        public string MagicDns => _device.MagicDns;

        public string DeviceIp => _device.DeviceIp;

        public string Email => _device.Email;

        public IconTypes OsType
        {
            get => _osType;
            set
            {
                // TranslatedOs is recomputed from DeviceType on every assignment, even when Set
                // finds the icon unchanged.
                Set(ref _osType, value);
                TranslatedOs = MeshnetDeviceHelper.TranslatedOsType(DeviceType);
            }
        }

        public MeshnetDeviceType DeviceType => _device.DeviceType;

        public string PublicKey => _device.PublicKey;

        public string Identifier => _device.Identifier;

        public MeshnetConnectionType ConnectionType
        {
            get => _connectionType;
            // Private because the value is derived from the flags; the extra notification keeps
            // ConnectionStatus bindings current, since that property has no backing field.
            private set
            {
                Set(ref _connectionType, value);
                NotifyOfPropertyChange(nameof(ConnectionStatus));
            }
        }

        public MeshnetTrafficRoutingType TrafficRoutingType
        {
            get => _trafficRoutingType;
            // Also notifies RoutingStatus, which is computed from this value on each read.
            private set
            {
                Set(ref _trafficRoutingType, value);
                NotifyOfPropertyChange(nameof(RoutingStatus));
            }
        }

        public MeshnetLocalNetworkType LocalNetworkAccessType
        {
            get => _localNetworkAccessType;
            private set
            {
                Set(ref _localNetworkAccessType, value);
                NotifyOfPropertyChange(nameof(LocalNetworkStatus));
            }
        }

        public bool AllowIncomingConnections
        {
            get => _allowIncomingConnections;
            // Writes the field directly rather than through Set, then derives ConnectionType and
            // notifies ConnectionStatus.
            set
            {
                _allowIncomingConnections = value;
                ConnectionType = UpdateConnectionType();
                NotifyOfPropertyChange(nameof(ConnectionStatus));
            }
        }

        public bool AllowOutgoingConnections
        {
            get => _allowOutgoingConnections;
            set
            {
                _allowOutgoingConnections = value;
                ConnectionType = UpdateConnectionType();
                NotifyOfPropertyChange(() => ConnectionStatus);
            }
        }

        public bool PeerAllowsTrafficRouting
        {
            get => _peerAllowsTrafficRouting;
            // Recomputes TrafficRoutingType from the device's support flag and both routing
            // permissions; AllowPeerTrafficRouting does the same, so the result does not depend on
            // which flag is set last.
            set
            {
                _peerAllowsTrafficRouting = value;
                TrafficRoutingType = MeshnetDeviceHelper.TrafficRoutingType(_device.IsTrafficRoutingSupported, PeerAllowsTrafficRouting, AllowPeerTrafficRouting);
            }
        }

        public bool AllowPeerLocalNetworkAccess
        {
            get => _allowPeerLocalNetworkAccess;
            set
            {
                _allowPeerLocalNetworkAccess = value;
                LocalNetworkAccessType = MeshnetDeviceHelper.LocalNetworkAccessType(_device.IsLocalNetworkAccessSupported, PeerAllowsLocalNetworkAccess, AllowPeerLocalNetworkAccess, IsFcLocalNetworkAccessSupported);
            }
        }

        public bool PeerAllowsLocalNetworkAccess
        {
            get => _peerAllowsLocalNetworkAccess;
            // Recomputes LocalNetworkAccessType from all four inputs, just as the
            // AllowPeerLocalNetworkAccess setter does.
            set
            {
                _peerAllowsLocalNetworkAccess = value;
                LocalNetworkAccessType = MeshnetDeviceHelper.LocalNetworkAccessType(_device.IsLocalNetworkAccessSupported, PeerAllowsLocalNetworkAccess, AllowPeerLocalNetworkAccess, IsFcLocalNetworkAccessSupported);
            }
        }

        public bool AllowPeerTrafficRouting
        {
            get => _allowPeerTrafficRouting;
            set
            {
                _allowPeerTrafficRouting = value;
                TrafficRoutingType = MeshnetDeviceHelper.TrafficRoutingType(_device.IsTrafficRoutingSupported, PeerAllowsTrafficRouting, AllowPeerTrafficRouting);
            }
        }

        public bool IsTrafficRoutingSupported => _device.IsTrafficRoutingSupported;

        public bool IsLocalNetworkAccessSupported => _device.IsLocalNetworkAccessSupported;

        public bool IsLocal => _device.IsLocal;

        public bool IsOnline
        {
            get => _isOnline;
            // Cascades: the new icon refreshes TranslatedOs, and TranslatedStatus is set to the
            // online or offline translation.
            set
            {
                _isOnline = value;
                OsType = MeshnetDeviceHelper.SelectIconTypeForDevice(IsOnline, _device.DeviceType);
                TranslatedStatus = value ? TranslationKeys.DeviceStatusOnline.GetValue() : TranslationKeys.DeviceStatusOffline.GetValue();
            }
        }

        public bool IsRouting
        {
            get => _isRouting;
            set => Set(ref _isRouting, value);
        }

        /// <summary>
        /// These icons are computed on each read; their change notifications come from the setters
        /// of the derived types and of the two connection flags.
        /// </summary>
        public IconTypes ConnectionStatus => MeshnetDeviceHelper.ConnectionStatusIcon(AllowIncomingConnections, AllowOutgoingConnections);
        public IconTypes RoutingStatus => MeshnetDeviceHelper.RoutingStatusIcon(TrafficRoutingType);
        public IconTypes LocalNetworkStatus => MeshnetDeviceHelper.LocalNetworkStatusIcon(LocalNetworkAccessType);

        /// <summary>
        /// Maps the two flags: both true gives Bidirectional, both false gives None, only incoming
        /// gives Inbound, and only outgoing gives Outbound.
        /// </summary>
        private MeshnetConnectionType UpdateConnectionType()
        {
            if (AllowIncomingConnections && AllowOutgoingConnections)
            {
                return MeshnetConnectionType.Bidirectional;
            }
            if (!AllowIncomingConnections && !AllowOutgoingConnections)
            {
                return MeshnetConnectionType.None;
            }

            if (AllowIncomingConnections && !AllowOutgoingConnections)
            {
                return MeshnetConnectionType.Inbound;
            }

            if (!AllowIncomingConnections && AllowOutgoingConnections)
            {
                return MeshnetConnectionType.Outbound;
            }
            return MeshnetConnectionType.None;
        }

        /// <summary>
        /// Value equality over identity fields, derived types and permission flags. IsOnline,
        /// IsRouting, ConnectingToPeer, IsRoutingTrafficTrough, OsType, tooltips and translated
        /// text are left out, so models that differ only in online status compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is MeshnetDeviceModel deviceModel &&
                   deviceModel.MagicDns == MagicDns &&
                   deviceModel.DeviceIp == DeviceIp &&
                   deviceModel.Email == Email &&
                   deviceModel.DeviceType == DeviceType &&
                   deviceModel.PublicKey == PublicKey &&
                   deviceModel.Identifier == Identifier &&
                   deviceModel.ConnectionType == ConnectionType &&
                   deviceModel.TrafficRoutingType == TrafficRoutingType &&
                   deviceModel.AllowIncomingConnections == AllowIncomingConnections &&
                   deviceModel.AllowOutgoingConnections == AllowOutgoingConnections &&
                   deviceModel.PeerAllowsTrafficRouting == PeerAllowsTrafficRouting &&
                   deviceModel.AllowPeerTrafficRouting == AllowPeerTrafficRouting &&
                   deviceModel.IsLocal == IsLocal &&
                   deviceModel.LocalNetworkAccessType == LocalNetworkAccessType &&
                   deviceModel.PeerAllowsLocalNetworkAccess == PeerAllowsLocalNetworkAccess &&
                   deviceModel.AllowPeerLocalNetworkAccess == AllowPeerLocalNetworkAccess;
        }

        /// <summary>
        /// Publishes a MeshnetExecuteTrafficRoutingConnectionMessage carrying this model on the UI
        /// thread; the work is done by whichever handlers subscribe to it.
        /// </summary>
        public async Task ExecuteTrafficRoutingConnection()
        {
            await _eventFacade.PublishOnUIThreadAsync(new MeshnetExecuteTrafficRoutingConnectionMessage(this));
        }
    }
    /// <summary>
    /// Message payload that pairs an array of updated device models with a BindableCollection of
    /// models; both are kept as the references given.
    /// </summary>
    public struct MeshnetNewItemListMessage
    {
        public MeshnetDeviceModel[] UpdatedDevices { get; }
        public BindableCollection<MeshnetDeviceModel> MeshnetDeviceModels { get; }

        public MeshnetNewItemListMessage(MeshnetDeviceModel[] updatedDevices, BindableCollection<MeshnetDeviceModel> meshnetDeviceModels)
        {
            UpdatedDevices = updatedDevices;
            MeshnetDeviceModels = meshnetDeviceModels;
        }
    }
}
