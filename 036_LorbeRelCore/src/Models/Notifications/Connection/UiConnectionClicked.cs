/*
 * Analytics event for a button click that stores a parent name, a name and an optional value. It
 * exposes them through the analytics interface members, with the item type fixed to Button. The
 * single-argument constructor uses an empty parent name.
 */
using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Core.Models.Notifications.Connection;

public sealed class UiConnectionClicked(string parentName, string name, object? value = null) : IAnalyticsEvent
{
    public UiConnectionClicked(string name) : this(string.Empty, name)
    {
    }

    public string ParentName { get; } = parentName;
    public string Name { get; } = name;
    public object? EventValue { get; } = value;

    #region IAnalyticsData
    public string FromReference => ParentName;
    public string ItemName => Name;
    public object? Value => EventValue;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;
    #endregion
}
