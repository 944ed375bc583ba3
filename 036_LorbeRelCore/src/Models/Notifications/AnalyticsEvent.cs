/*
 * Holds an immutable analytics event built from an item type, an item name, an optional source
 * reference and an optional value. The type is marked obsolete in favour of calling fendato
 * directly or implementing IAnalyticsEvent on an existing event.
 */
using System;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

[Obsolete(
    "Use fendato directly. Or have your EXISTING event implement IAnalyticsEvent, to add additional functionality to it. Otherwise just call fendato directly.")]
public sealed class AnalyticsEvent : IAnalyticsEvent
{
    /// <summary>
    /// fromReference defaults to an empty string, so FromReference is null only when a caller
    /// passes null explicitly.
    /// </summary>
    public AnalyticsEvent(UIAnalyticItemType analyticsItemType, string itemName, string fromReference = "",
        object? value = null)
    {
        FromReference = fromReference;
        ItemName = itemName;
        Value = value;
        AnalyticsItemType = analyticsItemType;
    }

    public string FromReference { get; }

    public string ItemName { get; }

    public object? Value { get; }

    public UIAnalyticItemType AnalyticsItemType { get; }
}
