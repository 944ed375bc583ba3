/*
 * Drives the side-panel connection icon and server label from VPN state messages, and fills an ISP
 * tooltip from IP insight messages. The inherited VpnState sorts each state change into a
 * connected, an auto-connect or a disconnected group. The connected path reads the server state
 * stored from the same message. It uses that to pick a country flag, a server-group icon, or a
 * meshnet device icon with the device's name split in two. A no-network message and a server-name
 * reset clear label fields. Each bindable property notifies only when its value differs, so
 * repeated identical messages cause no UI refresh.
 */
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using static LorbeRel.Application.Core.Extensions.EnumToIconTypesExtensions;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.IspInformation;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace LorbeRel.Application.ViewModels.SidePanel.Connection
{
    public class ConnectionIconViewModel : BaseConnectionStateHandler,
        ISubscribedUiEventHandler<VpnStateChanged>,
        ISubscribedUiEventHandler<ResetServerName>,
        ISubscribedUiEventHandler<IpInsightInformation>,
        ISubscribedEventHandler<NoNetStateChanged>
    {
        /// <summary>
        /// Asked for fresh ISP data when the tooltip opens.
        /// </summary>
        private readonly IIspInformationProvider _ispInformationProvider;
        private FlagType _flag;
        private bool _showFlag;
        private VpnConnectionState _serverConnectionState;
        private string _serverName;
        private IspTooltipInformation _tooltipInformation;
        /// <summary>
        /// Starts on the same icon that SetDisconnected uses, so the disconnected look shows before
        /// any state message arrives.
        /// </summary>
        private IconTypes _icon = IconTypes.Nknowip;

        /// <summary>
        /// These hold the two halves of a meshnet MagicDNS name. Only the meshnet branch of
        /// SetConnected fills them, and the disconnected and auto-connect paths clear them.
        /// </summary>
        private string _nameOfMagicDns;
        private string _emailOfMagicDns;

        public ConnectionIconViewModel(IEventFacade eventFacade,
            IIspInformationProvider ispInformationProvider,
            ICurrentUser currentUser,
            IVpnConnectionStateService connectionStateService)
        : base(eventFacade, currentUser, connectionStateService)
        {
            _ispInformationProvider = ispInformationProvider;
        }

        public FlagType Flag
        {
            get => _flag;
            set
            {
                // The equality guard here and in the other setters skips NotifyOfPropertyChange
                // for an unchanged value, so bound views are not refreshed for repeated identical
                // values.
                if (_flag == value)
                {
                    return;
                }

                _flag = value;
                NotifyOfPropertyChange();
            }
        }
        
        public IconTypes Icon
        {
            get => _icon;
            set
            {
                if (_icon == value)
                {
                    return;
                }

                _icon = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowFlag
        {
            get => _showFlag;
            set
            {
                if (_showFlag == value)
                {
                    return;
                }

                _showFlag = value;
                NotifyOfPropertyChange();
            }
        }

        public VpnConnectionState ServerConnectionState
        {
            get => _serverConnectionState;
            set
            {
                // Static object.Equals treats two nulls as equal, so setting null twice in a row
                // raises no notification.
                if (Equals(_serverConnectionState, value))
                {
                    return;
                }

                _serverConnectionState = value;
                NotifyOfPropertyChange();
            }
        }

        public string ServerName
        {
            get => _serverName;
            set
            {
                if (string.Equals(_serverName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _serverName = value;
                NotifyOfPropertyChange();
            }
        }

        public IspTooltipInformation TooltipInformation
        {
            get => _tooltipInformation;
            set
            {
                if (Equals(_tooltipInformation, value))
                {
                    return;
                }

                _tooltipInformation = value;
                NotifyOfPropertyChange();
            }
        }
        
        public string NameOfMagicDns
        {
            get => _nameOfMagicDns;
            set
            {
                if (string.Equals(_nameOfMagicDns, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _nameOfMagicDns = value;
                NotifyOfPropertyChange();
            }
        }

        public string EmailOfMagicDns
        {
            get => _emailOfMagicDns;
            set
            {
                if (string.Equals(_emailOfMagicDns, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _emailOfMagicDns = value;
                NotifyOfPropertyChange();
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Runs the state handler with no message before base activation, so the icon matches
            // the inherited VpnState as soon as the view appears. A null message sets
            // ServerConnectionState to null, so the connected group changes nothing. The
            // auto-connect and disconnected groups still reset the icon and labels.
            await Handle((VpnStateChanged)null, CancellationToken.None);
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task ToolTipOpening()
        {
            // Shows the loading placeholder at once. In this class only the IpInsightInformation
            // handler replaces it, with either the insight data or the failure text.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }

        public async Task Handle(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Stored before the switch because SetConnected reads the server details from this
            // property, not from the message.
            ServerConnectionState = message?.SourceVpnConnectionState;
            // States not listed, such as Paused, leave the icon, flag and labels as they were.
            switch (VpnState)
            {
                case ConnectionState.Connecting:
                case ConnectionState.Connected:
                case ConnectionState.MeshnetConnected:
                case ConnectionState.AutoConnected:
                case ConnectionState.AutoConnecting:
                    SetConnected();
                    break;
                case ConnectionState.OnTrustedNetwork:
                case ConnectionState.FindingServerOnAutoConnect:
                case ConnectionState.CheckingPreferencesOnAutoConnect:
                    SetDefaultAutoConnect();
                    break;
                case ConnectionState.Disconnected:
                case ConnectionState.Disconnecting:
                case ConnectionState.FindingServer:
                case ConnectionState.Offline:
                    SetDisconnected();
                    break;
            }

            await Task.CompletedTask;
        }

        public async Task Handle(ResetServerName message, CancellationToken cancellationToken)
        {
            // Clears only the server name; the icon, flag and MagicDNS fields are kept.
            ServerName = string.Empty;
        }

        public async Task Handle(IpInsightInformation message, CancellationToken cancellationToken)
        {
            // A failure takes precedence. A success without insight data leaves the current
            // tooltip unchanged, even if that is still the loading placeholder.
            if (message.IsFailure)
            {
                UpdateIpFailed();
            }
            else if (message.InsightsInformation != null)
            {
                UpdateIp(message.InsightsInformation);
            }
            
            await Task.CompletedTask;
        }

        public virtual Task Handle(NoNetStateChanged notification, CancellationToken cancellationToken)
        {
            // Only a loss of network changes the view; regaining it changes nothing here.
            if (!notification.IsConnectedToNetwork)
            {
                SetDisconnected();
            }

            return Task.CompletedTask;
        }

        private void UpdateIp(LorbeRel.Core.Models.IP.IpInsightsInformation ipInsightsInformation)
        {
            // Fills IP and ISP from the insight data and marks the load as finished, successful
            // and detailed.
            TooltipInformation = new IspTooltipInformation
            {
                IP = ipInsightsInformation.Ip,
                ISP = ipInsightsInformation.IspName,
                LoadFinished = true,
                LoadSuccessful = true,
                IsDetailedData = true
            };
        }

        private void UpdateIpFailed()
        {
            // Uses the translated failure text and marks the load as finished but unsuccessful.
            TooltipInformation = new IspTooltipInformation(
                TranslationKeys.InformationFailed.GetValue(), loadFinished: true, loadSuccessful: false);
        }

        private void SetDisconnected()
        {
            Icon = IconTypes.Nknowip;
            // Chained assignment runs right to left: ServerName is cleared first, then
            // NameOfMagicDns, then EmailOfMagicDns. Each one notifies only if it held text.
            EmailOfMagicDns = NameOfMagicDns = ServerName = string.Empty;
            ShowFlag = false;
        }

        private void SetDefaultAutoConnect()
        {
            // Differs from SetDisconnected only in the icon shown.
            Icon = IconTypes.Auto;
            EmailOfMagicDns = NameOfMagicDns = ServerName = string.Empty;
            ShowFlag = false;
        }
        private void SetConnected()
        {
            // With no stored server state, as after activation with a null message, the current
            // icon, flag and labels are kept.
            if (ServerConnectionState == null)
            {
                return;
            }

            // Set first for every connection type; the meshnet branch below reads it back before
            // clearing it.
            ServerName = ServerConnectionState.ServerName();
            // A missing ConnectionParameters gives a null type, which falls to the default branch
            // and shows the unknown icon.
            switch (ServerConnectionState.ConnectionParameters?.ConnectionType)
            {
                case ConnectionType.NameServer:
                case ConnectionType.LegacyServer:
                case ConnectionType.Recommendation:
                case ConnectionType.Domain:
                    // Direct server choices show a flag, found by matching the server's country
                    // code to a FlagType description. Icon is not touched here, so it keeps its
                    // previous value while the flag is shown.
                    Flag = ServerConnectionState.ServerCountryCode().GetValueFromDescription<FlagType>();
                    ShowFlag = true;
                    break;
                case ConnectionType.ServerGroup:
                case ConnectionType.Country:
                case ConnectionType.City:
                case ConnectionType.CityGroup:
                    // Group-style choices show an icon derived from the query's server group
                    // instead of a flag.
                    Icon = ServerConnectionState.ConnectionParameters.Query.ServerGroup.ToIconTypes();
                    ShowFlag = false;
                    break;
                case ConnectionType.Meshnet:
                    // Without an active server, the meshnet icon falls back to MeshOffline.
                    Icon = ServerConnectionState.ActiveServer?.ServerConnectRelatedInfo.MeshnetOsType.ToIconTypes() ?? IconTypes.MeshOffline;
                    // Here the server name holds a MagicDNS name. It is split into the two
                    // MagicDNS properties, and the plain server name is then cleared so only the
                    // split parts are shown.
                    MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(ServerName, out var metadata, out var devicename);
                    ServerName = string.Empty;
                    EmailOfMagicDns = metadata;
                    NameOfMagicDns = devicename;
                    ShowFlag = false;
                    break;
                default:
                    Icon = IconTypes.Nknowip;
                    ShowFlag = false;
                    break;
            }
        }
    }
}
