/*
 * Carries a dynamic button click as an in-process event, with its deep link, text and analytics
 * key, and says whether the details window should close afterwards.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

public class InAppNotificationsDynamicButtonClicked : IBaseEvent, INotification
{
    public InAppNotificationsDynamicButtonClicked(string deepLink, string buttonText, string analyticsKey, bool closeWindowAfterExecution = true)
    {
        DeepLink = deepLink;
        ButtonText = buttonText;
        AnalyticsKey = analyticsKey;
        // Defaults to true, so the window closes unless the caller passes false or sets the
        // writable property later.
        CloseWindowAfterExecution = closeWindowAfterExecution;
    }

    public string DeepLink { get; }

    public string ButtonText { get; }

    public string AnalyticsKey { get; }

    public bool CloseWindowAfterExecution { get; set; }
}
