/*
 * Drives the dedicated-IP server picker popup for one specialty group. The constructor fills
 * Countries from the group, sorted by name. Choosing a country refills Servers with that country's
 * dedicated-IP servers, and country and server choices publish interaction events. Activation
 * branches on whether the user owns dedicated IPs: owners get the first country and its first
 * server preselected, while others get the first entries pinned as fastest instead. Connect builds
 * a target from the current selection, hands it to the single matching provider without awaiting
 * it, and closes the popup through an event.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using Country = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Popups;

public sealed class DedicatedIpServerPopupViewModel : Screen
{
    private readonly SpecialtyGroup _specialtyGroup;
    private readonly IEventFacade _eventFacade;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IConnectionTargetProvider[] _providers;

    public ObservableRangeCollection<Country> Countries { get; } = new();

    public ObservableRangeCollection<Server> Servers { get; } = new();

    public DedicatedIpServerPopupViewModel(
        object popupPlacementTarget,
        SpecialtyGroup specialtyGroup,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IConnectionTargetProvider[] providers,
        IEventFacade eventFacade)
    {
        PopupPlacementTarget = popupPlacementTarget;
        _specialtyGroup = specialtyGroup;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _providers = providers;
        _eventFacade = eventFacade;
        ServerSearchPredicate = IsValidSearchedServer;
        PopulateOrderedCountries();
    }

    private void PopulateOrderedCountries()
    {
        // With no countries nothing is replaced, so Countries stays empty and later FirstOrDefault
        // calls yield null.
        if (_specialtyGroup.Countries.Count > 0)
        {
            Countries.ReplaceRange(_specialtyGroup.Countries.OrderBy(c => c.Name));
        }
    }

    private Func<object, string, bool>? _serverSearchPredicate;
    public Func<object, string, bool>? ServerSearchPredicate
    {
        get => _serverSearchPredicate;
        set
        {
            if (Equals(_serverSearchPredicate, value))
            {
                return;
            }

            _serverSearchPredicate = value;
            NotifyOfPropertyChange();
        }
    }

    private Country? _fastestCountry;
    public Country? FastestCountry
    {
        get => _fastestCountry;
        set
        {
            if (Equals(_fastestCountry, value))
            {
                return;
            }

            _fastestCountry = value;
            NotifyOfPropertyChange();
        }
    }

    private Server? _fastestServer;
    public Server? FastestServer
    {
        get => _fastestServer;
        set
        {
            if (Equals(_fastestServer, value))
            {
                return;
            }

            _fastestServer = value;
            NotifyOfPropertyChange();
        }
    }

    private Country? _selectedCountry;
    public Country? SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            if (Equals(_selectedCountry, value))
            {
                return;
            }

            // OnSelectedCountryChanged runs before the notice, so Servers and possibly
            // SelectedServer are already updated when listeners react to SelectedCountry.
            _selectedCountry = value;
            OnSelectedCountryChanged();
            NotifyOfPropertyChange();
        }
    }

    private Server? _selectedServer;
    public Server? SelectedServer
    {
        get => _selectedServer;
        set
        {
            if (Equals(_selectedServer, value))
            {
                return;
            }

            _selectedServer = value;
            OnSelectedServerChanged();
            NotifyOfPropertyChange();
        }
    }

    public object PopupPlacementTarget { get; }

    public bool ShowServerRow => _userDedicatedIpProvider.UserHasDedicatedIps;

    public void Close()
    {
        // The returned task is discarded, so Close returns without waiting for the popup to be
        // closed.
        _ = _eventFacade.PublishAndForget(new CloseServersPopup(), CancellationToken.None);
    }

    public void Connect()
    {
        // The city slot is null because this popup targets a country and a server only. Either may
        // be null if nothing was chosen.
        SpecialtyGroupSpecification target = new(_specialtyGroup, SelectedCountry, null, SelectedServer);
        // The connection runs without being awaited, so Close publishes its request right away
        // instead of after the connection finishes.
        Connect(target).SafeIgnore();
        Close();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Pinned items must be set first: SetSelectedCountry checks FastestCountry, which
        // SetPinnedItems clears for dedicated-IP owners.
        SetPinnedItems();
        SetSelectedCountry();
        await base.OnActivateAsync(cancellationToken);
    }

    private void SetSelectedCountry()
    {
        if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry is null)
        {
            // Setting the country runs UpdateSelection, which in turn picks the first matching
            // server, so one call selects both.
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
            FastestCountry = Countries.FirstOrDefault();
            FastestServer = Servers.FirstOrDefault();
        }
    }

    private void UpdateSelection(Country? selectedCountry)
    {
        // The null-conditional comparison yields false for a null country or a country with no
        // cities. In that case Servers keeps its previous contents rather than being cleared.
        if (selectedCountry?.Cities.Count > 0)
        {
            // Keeps only servers whose groups include DedicatedIP, across all cities, sorted by
            // name. For example, servers B (DedicatedIP) and A (no DedicatedIP) leave just B.
            Servers.ReplaceRange(
                selectedCountry.Cities
                    .SelectMany(c => c.Servers)
                    .Where(s => s.Types.Contains(ServerGroup.DedicatedIP))
                    .OrderBy(c => c.Name));
        }

        if (_userDedicatedIpProvider.UserHasDedicatedIps && FastestCountry is null)
        {
            // Selecting a server publishes DedicatedIpServerSelected. If Servers is empty, this
            // sets null and nothing is published.
            SelectedServer = Servers.FirstOrDefault();
        }
    }

    private void OnSelectedCountryChanged()
    {
        UpdateSelection(SelectedCountry);

        _ = _eventFacade.PublishAndForget(new SpecialtyServerCountrySelected(), CancellationToken.None);
    }

    private void OnSelectedServerChanged()
    {
        if (SelectedServer is not null)
        {
            _ = _eventFacade.PublishAndForget(new DedicatedIpServerSelected(), CancellationToken.None);
        }
    }

    /// <summary>
    /// An item matches only if it is a Server that is not overloaded and whose name contains the
    /// text, ignoring case. Other item types never match.
    /// </summary>
    private bool IsValidSearchedServer(object item, string text) => item is Server server && !server.IsOverloaded && server.Name.ContainsIgnoringCase(text);

    private async Task Connect(SpecialtyGroupSpecification target)
    {
        // SingleOrDefault throws if more than one provider supports the group. With none, nothing
        // happens.
        IConnectionTargetProvider? provider = _providers.SingleOrDefault(x => x.IsItemSupported(target.Group));
        if (provider is not null)
        {
            await provider.Connect(target);
        }
    }
}
