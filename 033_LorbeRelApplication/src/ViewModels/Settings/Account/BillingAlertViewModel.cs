/*
 * Holds an optional billing alert for the account settings area and reports whether it can be
 * shown through IsAvailable. The alert is loaded from the billing alert service whenever the user
 * or their status changes while someone is logged in. Loading a non-null alert raises the
 * informational flag on the account icon state, and closing the alert lowers that flag and drops
 * the alert. The action command opens the alert's link through the service, and activation,
 * closing and the action each record an analytics event only while an alert is present.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Services.Settings;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Commands;
using Caliburn.Micro;
using FendaTo.Core.Enums;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Startup;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace LorbeRel.Application.ViewModels.Settings.Account;

public sealed class BillingAlertViewModel : Screen, IAvailabilityState, IOnUserChange, IOnUserStatusChange
{
    private readonly ICurrentUser _currentUser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IAccountIconState _accountIconState;
    private readonly IBillingAlertService _billingAlertService;
    /// <summary>
    /// Null means no alert; every other member checks this before touching the alert's labels or
    /// link.
    /// </summary>
    private BillingAlertModel? _billingAlert;

    public BillingAlertViewModel(
        ICurrentUser currentUser,
        IBridaLiaUiEvents events,
        IAccountIconState accountIconState,
        IBillingAlertService billingAlertService,
        ICommandFactory commandFactory)
    {
        _currentUser = currentUser;
        _events = events;
        _accountIconState = accountIconState;
        _billingAlertService = billingAlertService;

        // The command is built by the shared factory under this name and runs DoBillingAlertAction
        // asynchronously.
        BillingAlertActionCommand = commandFactory.Create(nameof(BillingAlertActionCommand), DoBillingAlertAction);
    }

    public IAsyncRelayCommand BillingAlertActionCommand { get; }

    public BillingAlertModel? BillingAlert
    {
        get => _billingAlert;
        set
        {
            // An assignment equal by == raises no notifications, so a reload that returns the same
            // alert does not refresh the view.
            if (_billingAlert == value)
            {
                return;
            }

            _billingAlert = value;
            // IsAvailable is computed from the alert, so it has no setter of its own and must be
            // announced here whenever the alert changes.
            NotifyOfPropertyChange(nameof(IsAvailable));
            NotifyOfPropertyChange(nameof(BillingAlert));
        }
    }

    public bool IsAvailable => BillingAlert is not null;

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        if (BillingAlert is not null)
        {
            _events.ItemShown("settings", BillingAlert.AnalyticsLabel, UIItemType.Screen);
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        if (_currentUser.IsLoggedIn())
        {
            // The service result is stored as is, so a null result clears a previously loaded
            // alert. It does not lower the icon flag, which changes only when an alert is found or
            // closed.
            BillingAlert = await _billingAlertService.GetBillingAlert();

            if (BillingAlert is not null)
            {
                _accountIconState.SetInformationalAlertAvailable(true);
            }
        }
    }

    public void OnClose()
    {
        if (BillingAlert is null)
        {
            return;
        }

        // The close analytics event is sent before the alert is cleared, because it reads the
        // alert's label.
        _accountIconState.SetInformationalAlertAvailable(false);
        _events.ItemClicked(BillingAlert.AnalyticsLabel, "close", UIItemType.Button);
        BillingAlert = null;
    }

    public Task OnUserStatusChanged(User user, CancellationToken token) => OnUserChanged(user, token);

    private async Task DoBillingAlertAction(CancellationToken cancellationToken)
    {
        if (BillingAlert is null)
        {
            return;
        }

        // Opens the link with the alert type and the Settings view context, then records the click
        // under the alert's action label once the open has completed.
        await _billingAlertService.OpenLinkWithTrustPass(BillingAlert.ButtonLink, BillingAlert.AlertType, BillingAlertViewContext.Settings);
        _events.ItemClicked(BillingAlert.AnalyticsLabel, BillingAlert.ActionAnalyticsLabel, UIItemType.Button);
    }
}
