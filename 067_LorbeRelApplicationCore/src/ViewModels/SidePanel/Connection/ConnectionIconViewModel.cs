/*
 * Turns VPN state messages into the side panel's icon, country flag and server name, using the
 * VpnState held by the base class together with the UiConnectionState carried in each message. It
 * also drives an IP/ISP tooltip. Opening the tooltip shows a loading placeholder and asks the
 * provider to refresh. The result then arrives as an IpInsightInformationMessage, which replaces
 * the tooltip data. Closing the tooltip publishes an analytics event that depends on whether that
 * load finished and succeeded. On activation the state handler runs once, so the icon matches the
 * current state before any message arrives.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Messages.IspInformation;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class ConnectionIconViewModel :
        BaseConnectionStateHandler,
        Caliburn.Micro.IHandle<IpInsightInformationMessage>,
        Caliburn.Micro.IHandle<VpnStateChangedMessage>,
        Caliburn.Micro.IHandle<ResetServerNameMessage>

    {
        private readonly IIspInformationProvider _ispInformationProvider;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Starts as the same error icon that SetDisconnected uses, so an unactivated view looks
        /// disconnected.
        /// </summary>
        private IconTypes _icon = IconTypes.CenterError;
        private FlagIconType _flag;
        /// <summary>
        /// The last UiConnectionState received. SetConnected reads it and does nothing while it is
        /// null.
        /// </summary>
        private UiConnectionState _serverConnectionState;
        private IspTooltipInformation _tooltipInformation;
        private bool _showFlag;
        private string _serverName;

        public ConnectionIconViewModel(
            IEventFacade eventFacade,
            IIspInformationProvider ispInformationProvider,
            CurrentUser currentUser)
            : base(eventFacade, currentUser)
        {
            _ispInformationProvider = ispInformationProvider;
            _eventFacade = eventFacade;
        }

        public FlagIconType Flag
        {
            get => _flag;
            set => Set(ref _flag, value);
        }

        public IconTypes Icon
        {
            get => _icon;
            set => Set(ref _icon, value);
        }

        public bool ShowFlag
        {
            get => _showFlag;
            set => Set(ref _showFlag, value);
        }

        public UiConnectionState ServerConnectionState
        {
            get => _serverConnectionState;
            set => Set(ref _serverConnectionState, value);
        }

        public string ServerName
        {
            get => _serverName;
            set => Set(ref _serverName, value);
        }

        public IspTooltipInformation TooltipInformation
        {
            get => _tooltipInformation;
            set => Set(ref _tooltipInformation, value);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // HandleAsync only awaits an already completed task, so the whole state switch runs
            // synchronously here, before base activation. The replayed message is built from null,
            // so in connected states SetConnected finds no state and leaves the icon as it was.
            HandleAsync(new VpnStateChangedMessage(null), CancellationToken.None);
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task ToolTipOpening()
        {
            // The provider call's return value is not read. TooltipInformation is replaced later,
            // when the IpInsightInformationMessage handler runs.
            TooltipInformation = IspTooltipInformation.InformationLoading;
            await _ispInformationProvider.UpdateIspInformation(true);
        }

        public void ToolTipClosing()
        {
            // A tooltip closed while still loading reports its own event id. Otherwise the id
            // depends on LoadSuccessful. Every branch passes VpnState.Disconnected as a fixed
            // value.
            if (!TooltipInformation.LoadFinished)
            {
                _eventFacade.Publish(new IspInformationTooltipShown("325goq658", LorbeRel.Core.Models.Vpn.VpnState.Disconnected)).SafeIgnore();
                return;
            }

            var event_data_ids = TooltipInformation.LoadSuccessful ? "783krxc588" : "235wka791";
            _eventFacade.Publish(new IspInformationTooltipShown(event_data_ids, LorbeRel.Core.Models.Vpn.VpnState.Disconnected)).SafeIgnore();
        }

        public async Task HandleAsync(VpnStateChangedMessage message, CancellationToken cancellationToken)
        {
            // Stored before the switch so that SetConnected sees the state from this message
            // rather than the previous one.
            ServerConnectionState = message.SourceUiConnectionState;

            // States that are not listed, such as Paused, fall through and leave the icon, flag
            // and server name unchanged.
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
                    SetDisconnected();
                    break;
            }

            await Task.CompletedTask;
        }

        public async Task HandleAsync(ResetServerNameMessage message, CancellationToken cancellationToken)
        {
            // Clears only the name. Icon and flag keep their current values.
            ServerName = string.Empty;
        }

        public async Task HandleAsync(IpInsightInformationMessage message, CancellationToken cancellationToken)
        {
            // A failure takes priority over any data. A non-failure message with null information
            // changes nothing.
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

        private void UpdateIp(LorbeRel.Core.Models.IP.IpInsightsInformation ipInsightsInformation)
        {
            // Sets LoadFinished and LoadSuccessful to true, which makes ToolTipClosing report the
            // success id.
            TooltipInformation = new IspTooltipInformation()
            {
                IP = ipInsightsInformation.Ip,
                ISP = ipInsightsInformation.IspName,
                LoadFinished = true,
                LoadSuccessful = true,
                IsDetailedData = true,
            };
        }

        private void UpdateIpFailed()
        {
            // Replaces any earlier IP/ISP data with the translated not-available text.
            TooltipInformation = new IspTooltipInformation(
                TranslationKeys.ip_visibility_ip_not_available.GetValue(),
                true,
                false);
        }

        private void SetDisconnected()
        {
            Icon = IconTypes.CenterError;
            ServerName = string.Empty;
            ShowFlag = false;
        }

        /// <summary>
        /// States in which auto-connect is waiting or checking show the logo instead of the error
        /// icon.
        /// </summary>
        private void SetDefaultAutoConnect()
        {
            Icon = IconTypes.Logo;
            ServerName = string.Empty;
            ShowFlag = false;
        }

        private void SetConnected()
        {
            // With no state, for example after the activation replay, the previous icon, flag and
            // name stay as they were.
            if (ServerConnectionState == null)
            {
                return;
            }

            ServerName = ServerConnectionState.ServerName();

            // A null ConnectionParameters makes the switch value null, which lands in default and
            // shows the error icon.
            switch (ServerConnectionState.ConnectionParameters?.ConnectionType)
            {
                case ConnectionType.Quick:
                case ConnectionType.QuickSearch:
                case ConnectionType.CalvelixSourced:
                case ConnectionType.FromGuestServer:
                    // The country code is matched to a FlagIconType by its description. Icon is
                    // not touched in this branch, so the flag is shown alongside whatever icon was
                    // set before.
                    Flag = ServerConnectionState.ServerCountryCode().GetValueFromDescription<FlagIconType>();
                    ShowFlag = true;
                    break;
                case ConnectionType.City:
                case ConnectionType.Country:
                case ConnectionType.RecentConnection:
                case ConnectionType.ActiveGroupServer:
                    // The ! is safe here because a null ConnectionParameters would have gone to
                    // default.
                    Icon = ServerConnectionState.ConnectionParameters!.Query.ServerGroup.ToIconTypes();
                    ShowFlag = false;
                    break;
                case ConnectionType.Meshnet:
                    // If ServerDescription is null the whole chain yields null, and the generic
                    // Meshnet icon is used instead.
                    Icon = ServerConnectionState.ServerDescription?.ServerConnectRelatedInfo.MeshnetOsType
                        .ToIconTypes()
                        ?? IconTypes.Meshnet;
                    ShowFlag = false;
                    break;
                default:
                    Icon = IconTypes.CenterError;
                    ShowFlag = false;
                    break;
            }
        }
    }
}
