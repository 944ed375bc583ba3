/*
 * Builds the popup that lists a country's cities and connects when the user picks one. The
 * constructor stores its services and starts filling Cities from ServerStore. CreateCitiesForGroup
 * turns the returned groups into rows sorted by name and puts a Fastest row for the whole country
 * on top. SelectionChanged publishes a close message, and Connect then builds a country query,
 * narrowed to a city unless the picked row is the country group itself, and hands it to the VPN
 * connection.
 */
using LorbeRel.Application.Services.Servers;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class CountryServerPopupViewModel : ServerPopup
    {
        public BindableCollection<ServersPopupCityRow> Cities { get; } = new BindableCollection<ServersPopupCityRow>();

        public CountryServerPopupViewModel(object placementTarget, IServerGroup serverGroup,
            IEventFacade eventFacade, IUiVpnConnection uiVpnConnection, ServerStore serverStore)
        {
            PopupPlacementTarget = placementTarget;
            _serverGroup = serverGroup;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _serverStore = serverStore;
            // The task is not awaited, so Cities may still be empty when the constructor returns
            // and is filled in later.
            InitCities();
        }

        public string DisplayName => _serverGroup.Name;
        /// <summary>
        /// When filled, the first row is the Fastest entry, so one is subtracted: three cities plus
        /// Fastest make four rows and a count of 3.
        /// </summary>
        public string CityCountLabel => TranslationKeys.Cities_count_header.GetValue(Cities.Count - 1);

        private async Task InitCities()
        {
            Cities.Update(await CreateCitiesForGroup(_serverGroup));
        }

        private readonly IServerGroup _serverGroup;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ServerStore _serverStore;
        private object _popupPlacementTarget;

        public object PopupPlacementTarget
        {
            get => _popupPlacementTarget;
            set => Set(ref _popupPlacementTarget, value);
        }

        public void Close()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseServersPopupMessage());
        }

        private async Task<ServersPopupCityRow[]> CreateCitiesForGroup(IServerGroup serverGroup)
        {
            var serversToShow = await _serverStore.GetCitiesForCountryServerGroup(serverGroup);

            var cityRows = new System.Collections.Generic.List<ServersPopupCityRow>();
            // With zero or one city no list is built: an empty array is returned and no Fastest
            // row is added.
            if (serversToShow.Length < 2)
            {
                return cityRows.ToArray();
            }

            var toTranslate = serversToShow;

            foreach (var row in toTranslate)
            {
                cityRows.Add(new ServersPopupCityRow(row, row.Name));
            }

            cityRows = cityRows.OrderBy(x => x.ServerGroup.Name).ToList();
            
            // The Fastest row wraps the country group itself, and Connect tells it apart by
            // reference to skip the city filter.
            cityRows.Insert(0, new ServersPopupCityRow(_serverGroup, TranslationKeys.Fastest_groupname.GetValue()){LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Zap});

            return cityRows.ToArray();
        }

        public async Task SelectionChanged(ServersPopupCityRow sender)
        {
            Close();
            await Connect(sender.ServerGroup);
        }

        private async Task Connect(IServerGroup serverGroup)
        {
            var builder = new VpnServerQueryBuilder();
            builder.InCountry(_serverGroup.Query().CountryId.GetValueOrDefault());
            // This is a reference comparison. Only the Fastest row carries _serverGroup, so it
            // gives a country-wide query with CityId null and therefore ConnectionType.Country.
            if (serverGroup != _serverGroup)
            {
                builder.InCity(serverGroup.Query().CityId.GetValueOrDefault());
            }

            var query = builder.Build();

            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = query,
                ConnectionType = query.CityId == null ? ConnectionType.Country : ConnectionType.City
            });
        }
    }
}
