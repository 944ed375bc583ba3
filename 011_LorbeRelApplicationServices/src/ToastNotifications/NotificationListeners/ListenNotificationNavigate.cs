/*
 * Turns notification interactions that request navigation into in-app navigation. Arguments that
 * are not navigation are skipped. An empty navigation URI is logged as a warning and dropped.
 * Otherwise the URI text is converted to a NavigationUri and handed to the navigator through the
 * dispatcher.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public sealed class ListenNotificationNavigate : ListenNotificationInteractedBase
{
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<ListenNotificationNavigate> _logger;

    public ListenNotificationNavigate(
        INavigator navigator,
        IDispatcher dispatcher,
        ILogger<ListenNotificationNavigate> logger)
    {
        _navigator = navigator;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public override Task OnInteractionAsync(NotificationActionArgs args)
    {
        if (!args.IsNavigation())
        {
            return Task.CompletedTask;
        }

        // May return null or empty text even for a navigation action, hence the check below.
        var uri = args.GetNavigationUri();

        if (string.IsNullOrEmpty(uri))
        {
            _logger.LogWarning("Navigation URI empty");
            return Task.CompletedTask;
        }

        _logger.LogDebug("Handling navigation action to {Uri} from notification", uri);

        // Navigation is run through the dispatcher, and the task from InvokeAsync is handed back
        // to the sink that awaits this listener.
        return _dispatcher.InvokeAsync(() =>
        {
            return _navigator.Navigate((NavigationUri)uri);
        });
    }
}
