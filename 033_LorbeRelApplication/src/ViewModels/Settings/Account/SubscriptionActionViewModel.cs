/*
 * Backs the manage-subscription button in account settings. A click logs a journey event and fires
 * an analytics event, then publishes a subscription event chosen by the user's type.
 * CurrentUserViewModel is rebuilt from ICurrentUser on user and status changes, but only while the
 * user is logged in.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Application.Core.ViewModels.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Account;

public class SubscriptionActionViewModel : Screen, IOnUserChange, IOnUserStatusChange
{
    private const string SubscriptionActionUserJourneyEventName = "SubscriptionActionClicked";

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<SubscriptionActionViewModel> _logger;
    private readonly ICurrentUser _currentUser;
    /// <summary>
    /// Stays null until a user change arrives while logged in. While it is null, a click does only
    /// the logging and analytics.
    /// </summary>
    private UserViewModel? _currentUserViewModel;

    public SubscriptionActionViewModel(IEventFacade eventFacade,
        ICurrentUser currentUser,
        ICommandFactory commandFactory,
        ILogger<SubscriptionActionViewModel> logger)
    {
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _logger = logger;
        ManageSubscriptionCommand = commandFactory.Create(nameof(ManageSubscriptionCommand), ManageSubscription);
    }

    public IAsyncRelayCommand ManageSubscriptionCommand { get; }

    public UserViewModel? CurrentUserViewModel
    {
        get => _currentUserViewModel;
        // Private, so only OnUserChanged replaces the snapshot.
        private set
        {
            if (Equals(_currentUserViewModel, value))
            {
                return;
            }

            _currentUserViewModel = value;
            NotifyOfPropertyChange(nameof(CurrentUserViewModel));
        }
    }

    /// <summary>
    /// Status changes are handled exactly like user changes.
    /// </summary>
    public Task OnUserStatusChanged(User user, CancellationToken token)
    {
        return OnUserChanged(user, token);
    }

    /// <summary>
    /// The user argument is unused; the snapshot is built from ICurrentUser. When logged out, the
    /// previous snapshot is left in place.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken token)
    {
        if (_currentUser.IsLoggedIn())
        {
            CurrentUserViewModel = new UserViewModel(_currentUser);
        }

        return Task.CompletedTask;
    }

    private async Task ManageSubscription(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(SubscriptionActionUserJourneyEventName);
        // Published before the null check, so every click is counted even when no event follows.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "settings_tab", "manage_subscription"), cancellationToken);
        if (CurrentUserViewModel is null)
        {
            return;
        }

        // New users get the fresh-activation event and expired users the expired-activation event,
        // both carrying the same source string. Every other type gets ManageSubscriptionClicked.
        IEvent @event = CurrentUserViewModel.UserType switch
        {
            UserTypes.New => new ActivateFreshSubscriptionClicked("settings_my_account"),
            UserTypes.Expired => new ActivateExpiredSubscriptionClicked("settings_my_account"),
            _ => new ManageSubscriptionClicked()
        };

        // Awaited, unlike the fire-and-forget analytics event above.
        await _eventFacade.PublishAsync(@event, cancellationToken);
    }
}
