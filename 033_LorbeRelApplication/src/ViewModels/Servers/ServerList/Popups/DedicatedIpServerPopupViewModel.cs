/*
 * Backs a popup for choosing a country and a dedicated-IP server within a specialty group, then
 * connecting to that choice. Countries are filled once at construction, and servers are refilled
 * each time a country is selected. On activation, items are either pinned or auto-selected
 * depending on whether the user has dedicated IPs. Selections publish interaction events through
 * the event facade. Connect hands the chosen target to the single provider that supports the group
 * and then closes the popup without waiting.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Popups;

public sealed class DedicatedIpServerPopupViewModel : Screen
{
    private readonly SpecialtyGroup _specialtyGroup;
    private readonly IEventFacade _eventFacade;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IConnectionTargetProvider[] _providers;
    private readonly ConnectionSource _source;

    /// <summary>
    /// Sorted by name in the constructor and not refilled anywhere else in this class.
    /// </summary>
    public ObservableRangeCollection<Country> Countries { get; } = new ObservableRangeCollection<Country>();

    /// <summary>
    /// Empty until a country is selected; after that it holds only that country's servers tagged as
    /// dedicated IP.
    /// </summary>
    public ObservableRangeCollection<Server> Servers { get; } = new ObservableRangeCollection<Server>();

    public DedicatedIpServerPopupViewModel(
        object popupPlacementTarget,
        SpecialtyGroup specialtyGroup,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IConnectionTargetProvider[] providers,
        IEventFacade eventFacade,
        ConnectionSource source)
    {
        PopupPlacementTarget = popupPlacementTarget;
        _specialtyGroup = specialtyGroup;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _providers = providers;
        _eventFacade = eventFacade;
        _source = source;
        // Countries match the search text by name prefix; servers match by name substring and only
        // when they are not overloaded.
        CountrySearchPredicate = IsValidSearchedCountry;
        ServerSearchPredicate = IsValidSearchedServer;

        // Runs before activation, so SetSelectedCountry can pick the first country in sorted
        // order.
        PopulateOrderedCountries();
    }

    private void PopulateOrderedCountries()
    {
        // With no countries the collection stays empty, and later FirstOrDefault calls return
        // null.
        if (_specialtyGroup.Countries.Count > 0)
        {
            Countries.ReplaceRange(_specialtyGroup.Countries.OrderBy(c => c.Name));
        }
    }

    public SpecialtyGroup SpecialtyGroup => _specialtyGroup;

    public Func<object, string, bool>? CountrySearchPredicate
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public Func<object, string, bool>? ServerSearchPredicate
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Pinned entries are set to the first country and server only for users without dedicated IPs
    /// and are null otherwise; that null is the condition that enables automatic selection.
    /// </summary>
    public Country? FastestCountry
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public Server? FastestServer
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public Country? SelectedCountry
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            // The change handler runs before the notification, so Servers and SelectedServer are
            // already updated when listeners see the new country.
            OnSelectedCountryChanged();
            NotifyOfPropertyChange();
        }
    }

    public Server? SelectedServer
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnSelectedServerChanged();
            NotifyOfPropertyChange();
        }
    }

    public object PopupPlacementTarget { get; }

    /// <summary>
    /// Reads the provider's flag on every access; no change notification is raised for it here.
    /// </summary>
    public bool ShowServerRow => _userDedicatedIpProvider.UserHasDedicatedIps;

    public void Close()
        => _eventFacade.PublishAndForget(new CloseServersPopup());

    public void Connect()
    {
        // City is always null here, so the target is the group, the selected country and the
        // optional server.
        var targetSpecification = new SpecialtyGroupSpecification(_specialtyGroup, SelectedCountry, city: null, SelectedServer);
        // Started without awaiting, so the popup closes at once rather than after the connection
        // attempt.
        Connect(targetSpecification).SafeIgnore();
        Close();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Order matters: SetPinnedItems clears FastestCountry for dedicated-IP users, which is the
        // condition SetSelectedCountry checks. For example, with dedicated IPs and countries [A,
        // B], FastestCountry becomes null and SelectedCountry becomes A. That fills Servers with
        // A's dedicated servers and selects the first of them.
        SetPinnedItems();
        SetSelectedCountry();
        await base.OnActivateAsync(cancellationToken);
    }

    private void SetSelectedCountry()
    {
        if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry == null)
        {
            SelectedCountry = Countries.FirstOrDefault();
        }
    }

    private void SetPinnedItems()
    {
        if (_userDedicatedIpProvider.UserHasDedicatedIps)
        {
            FastestCountry = null;
            FastestServer = null;
        }
        else
        {
            // On a first activation no country has been selected yet, so Servers is empty and
            // FastestServer becomes null.
            FastestCountry = Countries.FirstOrDefault();
            FastestServer = Servers.FirstOrDefault();
        }
    }

    private void UpdateSelection(Country? selectedCountry)
    {
        // A null country, or one without cities, leaves Servers with its previous contents.
        // Otherwise servers from every city are flattened, filtered to the DedicatedIp type and
        // sorted by name.
        if (selectedCountry?.Cities.Count > 0)
        {
            Servers.ReplaceRange(selectedCountry.Cities.SelectMany(c => c.Servers
                    .Where(s => s.Types.Contains(ServerGroup.DedicatedIp)))
                .OrderBy(c => c.Name));
        }

        // Uses the same condition as SetSelectedCountry, so a server is auto-selected only when
        // nothing is pinned.
        if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry == null)
        {
            SelectedServer = Servers.FirstOrDefault();
        }
    }

    private void OnSelectedCountryChanged()
    {
        UpdateSelection(SelectedCountry);
        // Published on every change of the country, including a change to null.
        _eventFacade.PublishAndForget(new SpecialtyServerCountrySelected());
    }

    private void OnSelectedServerChanged()
    {
        if (SelectedServer != null)
        {
            _eventFacade.PublishAndForget(new DedicatedIpServerSelected());
        }
    }

    private bool IsValidSearchedCountry(object item, string text) => item is Country country
                                                                     && country.Name.StartsWithIgnoringCase(text);

    private bool IsValidSearchedServer(object item, string text) => item is Server server
                                                                    && !server.IsOverloaded
                                                                    && server.Name.ContainsIgnoringCase(text);

    private async Task Connect(SpecialtyGroupSpecification target)
    {
        // SingleOrDefault throws when more than one provider supports the group; when none does,
        // nothing is connected.
        var connectionTargetProvider = _providers.SingleOrDefault(x => x.IsItemSupported(target.Group));
        if (connectionTargetProvider != null)
        {
            await connectionTargetProvider.Connect(target, _source, false);
        }
    }
}
