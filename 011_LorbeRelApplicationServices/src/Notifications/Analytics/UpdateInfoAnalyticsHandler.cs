/*
 * Turns a click in the update-info dialog into a UI analytics event published on the event facade.
 * An accept result is reported as item "update" and any other result as "cancel". The action name
 * picks the dialog reference: app-restart for the app-restart and interactive-update actions, and
 * Windows-restart for the system-restart action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class UpdateInfoAnalyticsHandler : IEventHandler<UpdateInfoDialogClicked>
{
    private readonly IEventFacade _eventFacade;

    public UpdateInfoAnalyticsHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public Task Handle(UpdateInfoDialogClicked notification, CancellationToken cancellationToken)
    {
        PublishDialogAnalytics(notification.Result == ConfirmationDialogResult.Accept ? "update" : "cancel", notification.ActionName);
        return Task.CompletedTask;
    }

    private void PublishDialogAnalytics(string itemName, string actionName)
    {
        const string appRestartDialogFromReference = "update_app_restart_dlg";
        const string windowsRestartDialogFromReference = "update_win_restart_dlg";

        switch (actionName)
        {
            case "AppRestartClicked":
            case "InteractiveUpdateRequested":
                PublishDialogAnalytic(itemName, appRestartDialogFromReference);
                break;
            case "SystemRestartClicked":
                PublishDialogAnalytic(itemName, windowsRestartDialogFromReference);
                break;
            default:
                // Any other action name throws from Handle itself before anything is published,
                // with the action name used as the exception's parameter name.
                throw new ArgumentOutOfRangeException(actionName);
        }
    }

    private void PublishDialogAnalytic(string itemName, string fromReference)
    {
        // The publish task is handed to SafeIgnore instead of being awaited, so Handle returns
        // without waiting for it.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Dialog, itemName, fromReference)).SafeIgnore();
    }
}
