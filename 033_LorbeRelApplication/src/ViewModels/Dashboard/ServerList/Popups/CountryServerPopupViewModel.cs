/*
 * Shows a popup listing one country's cities, sorted by name, with a Fastest entry first, and
 * turns a pick into a connection. The list is filled once, in the constructor, from the country
 * passed in. Picking an entry publishes a close request and a selection event, then starts a
 * connection through the provider that supports the country.
 */
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Resources;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Popups
{
    public class CountryServerPopupViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IConnectionTargetProvider[] _providers;
        private readonly Country _country;

        public ObservableRangeCollection<IConnectionTarget> Cities { get; } = new();

        public CountryServerPopupViewModel(
            object sender,
            Country country,
            IEventFacade eventFacade, IConnectionTargetProvider[] providers)
        {
            PopupPlacementTarget = sender;
            _country = country;
            _eventFacade = eventFacade;
            _providers = providers;
            PopulateOrderedCities();
        }

        public object PopupPlacementTarget { get; }
        public string CityCountLabel => TranslationKeys.ServerCountryListCityCount.GetValue(_country.Cities.Count);
        public override string DisplayName => _country.Name;
        public string CountryCode => _country.CountryCode;

        public void SelectionChanged(IConnectionTarget sender)
        {
            // The popup is asked to close first, then the selection event is published, and only
            // then does the connection start.
            Close();
            _eventFacade.PublishAndForget(new ServerListCitySelected());
            // The connection task is started without being awaited, so this handler returns before
            // the connection finishes.
            Connect(sender).SafeIgnore();
        }

        public void Close() =>
            _eventFacade.PublishAndForget(new CloseServersPopup());

        private void PopulateOrderedCities()
        {
            // A country with no cities leaves Cities empty, so no lone Fastest entry appears.
            // Otherwise, cities B and A give the list Fastest, A, B.
            if (_country.Cities.Count > 0)
            {
                Cities.ReplaceRange(_country.Cities.OrderBy(c => c.Name));
                // Fastest is inserted after ReplaceRange, because ReplaceRange would replace it
                // along with everything else.
                Cities.Insert(0, new Fastest());
            }
        }

        private async Task Connect(IConnectionTarget target)
        {
            // A null target does nothing. The provider is matched on the country, not the picked
            // city, and SingleOrDefault throws if more than one provider supports it.
            if (target != null &&
                _providers.SingleOrDefault(x => x.IsItemSupported(_country)) is { } provider)
            {
                // Fastest stands for the whole country, so the country itself is passed; any other
                // entry is passed as it is.
                await provider.Connect(target is Fastest ? _country : target);
            }
        }
    }
}
