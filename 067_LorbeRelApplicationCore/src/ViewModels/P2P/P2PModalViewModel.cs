/*
 * Modal shown for slow P2P traffic that lists P2P servers and reconnects to the chosen one. On
 * activation it loads cached, ordered servers for the current P2P query, builds a fastest-server
 * row followed by one row per server, and preselects the first row. Reconnect saves the connection
 * intent, connects through the error-publishing wrapper and closes the modal. OpenArticle opens a
 * link taken from remote config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.ViewModels.Servers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.P2P
{
    public sealed class P2PModalViewModel : Screen
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly IServerPicker _serverPicker;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly Current<P2PServers> _p2pServers;
        private ServersPopupRowViewModel _selectedServer;

        public override string DisplayName { get; set; } = Translations.SlowConnectionText;

        public BindableCollection<ServersPopupRowViewModel> Servers { get; } = new BindableCollection<ServersPopupRowViewModel>();

        public P2PModalViewModel(IAppSettingsManager appSettingsManager,
            IServerPicker serverPicker,
            IEventFacade eventFacade,
            IRemoteConfigSettingsManager remoteConfigSettings,
            Current<P2PServers> p2pServers,
            IUiVpnConnection uiVpnConnection)
        {
            _uiVpnConnection = uiVpnConnection;
            _appSettingsManager = appSettingsManager;
            _serverPicker = serverPicker;
            _eventFacade = eventFacade;
            _remoteConfigSettings = remoteConfigSettings;
            _p2pServers = p2pServers;
        }

        public ServersPopupRowViewModel SelectedServer
        {
            get => _selectedServer;
            set => Set(ref _selectedServer, value);
        }
        
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            
            // The rows are rebuilt from the cached P2P servers on each activation, so reopening
            // the modal reflects the current cache.
            Servers.Update(CreateServersForGroup(await _serverPicker.CachedServersOrdered(_p2pServers.Value().Query())));
            
            // CreateServersForGroup puts the fastest-server row first, so with that order kept,
            // this preselects it.
            SelectedServer = Servers.FirstOrDefault();
        }

        public async void Reconnect()
        {
            // A row that carries a ServerDescription is a direct server pick and is saved as
            // Server intent. A row without one is saved as Automatic, which leaves the choice to
            // the query.
            if (SelectedServer.ServerDescription != null)
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Server);
            }
            else
            {
                _appSettingsManager.Save(s => s.ConnectionIntentType = ConnectionIntentType.Automatic);
            }

            // The connect parameters carry both the row's query and its ServerDescription, so a
            // direct pick and an automatic pick take the same path.
            await _eventFacade.PublishOnConnectionError(() => _uiVpnConnection.Connect(new UiConnectParameters { Query = SelectedServer.Query, DirectServerToConnect = SelectedServer.ServerDescription }));
            await TryCloseAsync();
        }

        public async Task OpenArticle()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(await _remoteConfigSettings.GetP2PTrafficUrl()));
        }

        public async Task Close()
        {
            await TryCloseAsync();
        }

        private IEnumerable<ServersPopupRowViewModel> CreateServersForGroup(ServerDescription[] servers)
        {
            var protocol = _appSettingsManager.Get().VpnProtocol;
            // The fastest-server row comes first, then one row per server sorted by ascending
            // Load. For example, loads 40, 12 and 25 give the order fastest, 12, 25, 40.
            var result = new List<ServersPopupRowViewModel>
            {
                new ServersPopupFastestServerViewModel(servers, _serverPicker, protocol, ServerGroup.P2P, null, null)
            };
            // Each server row gets its own query, narrowed to that server's country and city
            // within the P2P group and the current protocol.
            result.AddRange(servers.Select(s => new ServersPopupServerRowViewModel(s,
                    new VpnServerQuery(protocol, ServerGroup.P2P, s.MetaData.CountryId, s.MetaData.CityId)))
                .OrderBy(s => s.Load));

            return result;
        }
    }

}
