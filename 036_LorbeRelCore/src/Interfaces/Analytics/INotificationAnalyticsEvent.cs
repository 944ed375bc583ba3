/*
 * Describes a notification-related analytics event that MediatR can publish, carrying the popup
 * type, the item name and the analytics item type.
 */
using MediatR;
using FendaTo.Core.Enums;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using FendaTo.Core.Enums;

namespace LorbeRel.Core.Interfaces.Analytics;

/// <summary>
/// Both IBaseEvent interfaces are written with their full names because two namespaces each define
/// a type of that name.
/// </summary>
public interface INotificationAnalyticsEvent : IEvent, LorbeRel.Core.Interfaces.Messaging.IBaseEvent, BrareVan.Communication.InProcess.IBaseEvent, INotification
{
    PopupType PopupType { get; }

    string ItemName { get; }

    UIAnalyticItemType AnalyticsItemType { get; }
}
