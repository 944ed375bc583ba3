/*
 * Analytics event reported as a shown screen named "first_open", with an empty source reference
 * and no value. It does not derive from Event.
 */
using System;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

public sealed class AppFirstLaunched
    : IAnalyticsEvent
{
    public string FromReference => String.Empty;
    public string ItemName => "first_open";
    public object Value => null;
    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.TabOrScreenShown;
}
