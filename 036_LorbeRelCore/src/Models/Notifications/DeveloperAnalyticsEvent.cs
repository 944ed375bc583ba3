/*
 * In-process MediatR notification that carries one free-form message string for developer
 * analytics.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications;

public sealed class DeveloperAnalyticsEvent: IBaseEvent, INotification
{
    public string Message { get; }

    public DeveloperAnalyticsEvent(string message)
    {
        Message = message;
    }
}
