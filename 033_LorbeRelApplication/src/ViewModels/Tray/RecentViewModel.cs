/*
 * Represents one entry in the tray's recent-connections list, exposing a stored recent's name,
 * server names, flag and icon for binding and reconnecting with its saved parameters. Connect
 * checks login first, and a logged-out user gets the shell shown and the tray closed instead of a
 * connection. Before connecting, the recent's analytics data is replaced with this item's origin.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Application.ViewModels.Tray
{
    public class RecentViewModel : PropertyChangedBase
    {
        private readonly Recent _recent;
        private readonly ICurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _vpnConnectionController;
        private ConnectOrigin _analyticsOrigin;

        public RecentViewModel(
            Recent recent,
            ICurrentUser currentUser,
            IEventFacade eventFacade,
            IVpnConnectionController vpnConnectionController,
            ConnectOrigin analyticsOrigin)
        {
            _recent = recent;
            _currentUser = currentUser;
            _eventFacade = eventFacade;
            _vpnConnectionController = vpnConnectionController;
            AnalyticsOrigin = analyticsOrigin;
        }

        public ConnectOrigin AnalyticsOrigin
        {
            get => _analyticsOrigin;
            set
            {
                if (_analyticsOrigin == value)
                {
                    return;
                }

                _analyticsOrigin = value;
                NotifyOfPropertyChange(nameof(AnalyticsOrigin));
            }
        }

        public string Name => _recent.Name;

        public string PrimaryServerName => _recent.PrimaryServerName;

        public string SecondaryServerName => _recent.SecondaryServerName;

        /// <summary>
        /// A recent without a country code looks up "None" by description in FlagType instead.
        /// </summary>
        public FlagType Flag => (_recent.CountryCode ?? "None").GetValueFromDescription<FlagType>();

        public IconTypes Icon => GetIcon();

        /// <summary>
        /// Only country and single-server recents show a flag, and the other types rely on Icon.
        /// </summary>
        public bool ShowFlag =>
            _recent.Type
                is RecentType.OvpnCountry
                or RecentType.UiConnectionCountry
                or RecentType.UiConnectionServer;

        public async Task Connect()
        {
            if (!_currentUser.User.IsLoggedIn())
            {
                // The shell is shown before the tray closes, and each publish is awaited in turn.
                await _eventFacade.PublishOnUIThreadAsync(new ShowShell());
                await _eventFacade.PublishOnUIThreadAsync(new CloseTray());
                return;
            }

            // Recents saved without connect parameters are ignored when clicked.
            if (_recent.UiConnectParameters == null)
            {
                return;
            }

            // This writes into the parameters object held by the recent itself, so the new origin
            // stays on it after the connect.
            _recent.UiConnectParameters.AnalyticsData = new ConnectAnalyticsData { Origin = AnalyticsOrigin };
            await _vpnConnectionController.Connect(_recent.UiConnectParameters);
        }

        private IconTypes GetIcon()
        {
            // Any type not listed, such as a country recent, falls back to the Location1 icon.
            return _recent.Type switch
            {
                RecentType.UiConnectionQuickConnect => IconTypes.Recommended,
                RecentType.UiConnectionServerGroup
                    or RecentType.SpecialtyServer
                    or RecentType.VirtualServer
                    or RecentType.ThreatProtectionLite => GetServerGroupIcon(),
                RecentType.MeshnetDevice => GetMeshnetOsIcon(),
                _ => IconTypes.Location1,
            };
        }

        /// <summary>
        /// Falls back to the Desktop icon when the recent has no parameters or no direct server.
        /// </summary>
        private IconTypes GetMeshnetOsIcon() =>
            _recent?.UiConnectParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.MeshnetOsType
                .ToIconTypes() ?? IconTypes.Desktop;

        /// <summary>
        /// Falls back to Location1 when the recent has no connect parameters.
        /// </summary>
        private IconTypes GetServerGroupIcon() => _recent?.UiConnectParameters?.Query.ServerGroup.ToIconTypes()
                                               ?? IconTypes.Location1;
    }
}
