using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a country.
/// </summary>
public sealed class CountryViewModel :
    SidePanelItemViewModel, IListenServerGroupChanged<ICountryServerGroup>
{
    /// <summary>
    /// Used only to publish the servers popup request when the row's chevron or More is invoked.
    /// </summary>
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionController _vpnConnectionController;
    private readonly IDispatcher _dispatcher;
    private ICountryServerGroup _country;
    /// <summary>
    /// Set and cleared only inside the background task; while it is true further Connect calls
    /// return at once, so repeated clicks in the half second before connecting start do not queue
    /// extra connects.
    /// </summary>
    private bool _isRunning;

    /// <summary>
    /// Initializes a new instance of the <see cref="CountryViewModel"/> class.
    /// </summary>
    /// <param name="country">The country server group.</param>
    /// <param name="eventFacade">The event facade.</param>
    /// <param name="vpnConnectionController">The VPN connection controller.</param>
    /// <param name="groupId">The group ID.</param>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <param name="translationProvider">The translation provider.</param>
    public CountryViewModel(
        ICountryServerGroup country,
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController,
        SidePanelGroupDescriptor groupId,
        IDispatcher dispatcher,
        ITranslationProvider translationProvider)
    : base(groupId, country.Name, country.CityName, country.CityCount, country.IsVirtualServer,
          TranslationKeys.ServerVirtual, TranslationKeys.CitiesAvailable, translationProvider)
    {
        _country = country;
        _eventFacade = eventFacade;
        _vpnConnectionController = vpnConnectionController;
        _dispatcher = dispatcher;
        // The base constructor receives names and counts only, so the left icon is derived here
        // from the country code of the group passed in.
        ParseLeftIconByCountryCode(_country.CountryCode);
        // Fire and forget: building the button needs the group list, which is awaited on the
        // dispatcher, so the row exists before its button does.
        SetUpButton().SafeIgnore();
    }

    private async Task SetUpButton()
    {
        await _dispatcher.InvokeAsync(async () =>
        {
            // A chevron is shown only when the country has more than one group; with zero or one
            // group Button stays null and no popup entry point exists.
            Button = (await _country.Groups()).Length > 1
                        ? new IconButton()
                        {
                            IconType = IconTypes.RightChevron,
                            Cursor = Cursors.Hand,
                        }
                        : null;
            if (Button is not null)
            {
                Button.PreviewMouseLeftButtonUp += ButtonPreviewMouseLeftButtonUp;
            }
        });
    }

    private void ButtonPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        More(sender);
    }

    /// <summary>
    /// Gets the name of the country.
    /// </summary>
    public string Name => _country.Name;

    /// <summary>
    /// Gets the Id of the country.
    /// </summary>
    public string Id => _country.CountryCode;

    /// <summary>
    /// Connects to the country VPN server.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public override async Task Connect()
    {
        if (_isRunning)
        {
            await Task.CompletedTask;
            return;
        }

        // Not awaited, so Connect returns immediately while the delayed connect runs on the thread
        // pool; failures are swallowed by SafeIgnore.
        Task.Run(async () =>
               {
                   try
                   {
                       _isRunning = true;
                       // Fixed 500 ms pause before connecting. The flag is set before the pause
                       // and reset in finally, so it clears even if the connect throws.
                       await Task.Delay(TimeSpan.FromMilliseconds(500));
                       await ConnectAfterDelay();
                   }
                   finally
                   {
                       _isRunning = false;
                   }
               }).SafeIgnore();
        await Task.CompletedTask;
    }

    private async Task ConnectAfterDelay()
    {
        // Skips the request while this row already reports a connecting state, so the controller
        // is not asked twice for the same country.
        if (State.VpnStateInProgressOfConnecting())
        {
            return;
        }

        // Uses the current group, which OnServerGroupChanged may have replaced after construction.
        await _vpnConnectionController.Connect(new UiConnectParameters
        {
            Query = _country.Query(),
            ConnectionType = ConnectionType.Country,
            AnalyticsData = new ConnectAnalyticsData
            {
                Origin = IsFromDashboard
                           ? ConnectOrigin.CountryDashboardCountry
                           : ConnectOrigin.DestinationsCountry,
            },
        });
    }

    /// <summary>
    /// Shows the servers popup for the country.
    /// </summary>
    /// <param name="target">The target object.</param>
    public override void More(object target)
    {
        _eventFacade.PublishAsync(
            new ShowServersPopup(_country, target));
        // Activates the row after the popup request is published; PublishAsync is not awaited, so
        // ordering against the popup handler is not guaranteed.
        Activate();
    }

    /// <summary>
    /// Called when the server group is changed.
    /// </summary>
    /// <param name="newGroup">The new server group.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task OnServerGroupChanged(ICountryServerGroup newGroup)
    {
        // A null update is ignored and the previous group is kept, so the row never loses its
        // query source.
        if (newGroup is not null)
        {
            _country = newGroup;
        }

        await Task.CompletedTask;
    }
}
