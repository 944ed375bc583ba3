/*
 * Describes an analytics event: its source reference, item name, value and UI item kind.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Interfaces.Analytics;

public interface IAnalyticsEvent : IEvent
{
    string FromReference { get; }
    string ItemName { get; }
    object Value { get; }
    UIAnalyticItemType AnalyticsItemType { get; }
}
