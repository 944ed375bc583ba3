/*
 * A view model for one recent-connection entry in the tray. It exposes the entry's name, flag and
 * icon for display and connects to it when clicked. Each display value is computed on every read
 * from the wrapped Recent, so it always reflects what that object currently holds. Connect checks
 * the login first, then tags the entry's stored connect parameters with tray analytics data and
 * passes them to the VPN connection.
 */
using Autofac;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.RecentsServers;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Users;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class RecentViewModel : PropertyChangedBase
    {
        private readonly Recent _recent;
        private readonly CurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _settings;

        public RecentViewModel(
            Recent recent,
            CurrentUser currentUser,
            IEventFacade eventFacade,
            IUiVpnConnection uiVpnConnection,
            IAppSettingsManager settings)
        {
            _recent = recent;
            _currentUser = currentUser;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _settings = settings;
        }

        public string ServerName => _recent.Name;

        /// <summary>
        /// A null country code is replaced by "None" before the enum lookup, so entries without a
        /// country still resolve through the same path.
        /// </summary>
        public FlagIconType Flag => (_recent.CountryCode ?? "None").GetValueFromDescription<FlagIconType>();

        public IconTypes Icon => GetIcon();

        /// <summary>
        /// Only Country, Server and City entries show a flag; every other type, such as Quick or
        /// Meshnet, hides it.
        /// </summary>
        public bool ShowFlag => _recent.Type is RecentType.Country
            or RecentType.Server or RecentType.City;

        public async Task Connect()
        {
            // A logged-out user is sent to the main window and the tray is closed; no connection
            // is attempted.
            if (!_currentUser.User().IsLoggedIn())
            {
                await _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
                await _eventFacade.PublishOnUIThreadAsync(new CloseTrayMessage());
                return;
            }

            if (_recent.UiConnectParameters == null)
            {
                return;
            }

            // This writes into the Recent's own parameters object, replacing any earlier analytics
            // data there with the TrayQuickConnect tag.
            _recent.UiConnectParameters.AnalyticsData = new AnalyticsData
            {
                ConnectionAnalyticType = ConnectionAnalyticType.TrayQuickConnect
            };

            await _uiVpnConnection.Connect(_recent.UiConnectParameters);
        }

        private IconTypes GetIcon()
        {
            // Quick maps to its own icon, the four group types use the server group, Meshnet uses
            // the peer OS, and anything else falls back to Specialty.
            return _recent.Type switch
            {
                RecentType.Quick => IconTypes.Quick,
                RecentType.CityServerGroup or RecentType.CountryServerGroup or RecentType.FastestServer or RecentType.ServerGroup => GetServerGroupIcon(),
                RecentType.Meshnet => GetMeshnetOsIcon(),
                _ => IconTypes.Specialty
            };
        }

        private IconTypes GetMeshnetOsIcon()
        {
            // If the recent, its parameters or the direct server is null, the chain yields null
            // and the Linux icon is used.
            return _recent?.UiConnectParameters?.DirectServerToConnect?
                .ServerConnectRelatedInfo.MeshnetOsType.ToIconTypes() ?? IconTypes.Linux;
        }

        private IconTypes GetServerGroupIcon()
        {
            // A null recent or null parameters gives Specialty.
            return _recent?.UiConnectParameters?.Query.ServerGroup.ToIconTypes() ?? IconTypes.Specialty;
        }
    }
}
