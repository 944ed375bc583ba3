/*
 * Positional record of a UI analytics event: source reference, item name, item type and an
 * optional value.
 */
using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Connection;

public record UiAnalyticsNotification(string FromReference, string ItemName, UIAnalyticItemType AnalyticsItemType, object? Value = null) : IAnalyticsEvent;
