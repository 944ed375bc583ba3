/*
 * Shows a popup for one country that lists its cities alphabetically, with a Fastest entry on top,
 * and connects to whichever entry the user picks. The constructor fills Cities once, so the list
 * is a snapshot of the country's cities when the popup is created. On selection, the popup asks to
 * be closed and reports the city choice as events, then starts the connection without awaiting it.
 * The connection provider is chosen by the country, not by the chosen city.
 */
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Popups
{
    public class CountryServerPopupViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IConnectionTargetProvider[] _providers;
        private readonly Country _country;
        private readonly ConnectionSource _source;

        public CountryServerPopupViewModel(
            object sender,
            Country country,
            IEventFacade eventFacade,
            IConnectionTargetProvider[] providers,
            ConnectionSource source)
        {
            PopupPlacementTarget = sender;
            _country = country;
            _eventFacade = eventFacade;
            _providers = providers;
            _source = source;
            PopulateOrderedCities();
        }

        public object PopupPlacementTarget { get; }

        public Country Country => _country;

        public string CityCountLabel => TranslationExtensions.GetEnumFormattedValue(TranslationKeys.CityCount, _country.Cities.Count);

        public ObservableRangeCollection<IConnectionTarget> Cities { get; } = new ObservableRangeCollection<IConnectionTarget>();

        public override string DisplayName => _country.Name;

        /// <summary>
        /// The close request and the selection event are published even when sender is null; in
        /// that case Connect returns early without connecting.
        /// </summary>
        public void SelectionChanged(IConnectionTarget sender)
        {
            Close();
            _eventFacade.PublishAndForget(new ServerListCitySelected(), default);
            // Connect is not awaited, so SelectionChanged returns before the connection attempt
            // finishes.
            Connect(sender).SafeIgnore();
        }

        public void Close() => _eventFacade.PublishAndForget(new CloseServersPopup(), default);

        private void PopulateOrderedCities()
        {
            // A country with no cities leaves Cities empty, so not even the Fastest entry is
            // shown.
            if (_country.Cities.Count > 0)
            {
                Cities.ReplaceRange(_country.Cities.OrderBy(c => c.Name));
                // Fastest is inserted after the sorted range so it always sits at index 0. For
                // example, cities Rome and Milan become Fastest, Milan, Rome.
                Cities.Insert(0, new Fastest());
            }
        }

        private async Task Connect(IConnectionTarget target)
        {
            // The provider is matched against the country for every target. SingleOrDefault throws
            // if more than one provider supports it; if none does, nothing is connected.
            if (target is null
                || _providers.SingleOrDefault(x => x.IsItemSupported(_country)) is not { } connectionTargetProvider)
            {
                return;
            }

            // Fastest is swapped for the country itself, so the provider picks a server in that
            // country. The last argument is isSearch, which is always false for popup selections.
            await connectionTargetProvider.Connect(target is Fastest ? _country : target, _source, false);
        }
    }
}
