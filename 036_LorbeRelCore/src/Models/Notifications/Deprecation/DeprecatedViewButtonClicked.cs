/*
 * Analytics event for a button on the deprecated-app screen. The item name comes from the button
 * type, the screen and item kind are fixed, and no value is sent.
 */
using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Core.Models.Notifications.Deprecation;

public sealed class DeprecatedViewButtonClicked : IAnalyticsEvent
{
    public DeprecatedViewButtonType ButtonName { get; }

    public DeprecatedViewButtonClicked(DeprecatedViewButtonType buttonName)
    {
        ButtonName = buttonName;
    }

    public string FromReference => "screen_app_deprecated";

    public string ItemName => GetDeprecatedButtonAnalyticsName(ButtonName);

    public object Value => null;

    public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.Button;

    /// <summary>
    /// Maps each known button to its analytics string; for example, RemindLater gives
    /// "remind_later". ItemName calls this on every read.
    /// </summary>
    private string GetDeprecatedButtonAnalyticsName(DeprecatedViewButtonType buttonType)
    {
        switch (buttonType)
        {
            case DeprecatedViewButtonType.Download:
                return "download";
            case DeprecatedViewButtonType.RemindLater:
                return "remind_later";
            case DeprecatedViewButtonType.Update:
                return "update";
            default:
                // Any other value, including a cast integer, throws, so new button types need a
                // case here.
                throw new ArgumentOutOfRangeException();
        }
    }
}
