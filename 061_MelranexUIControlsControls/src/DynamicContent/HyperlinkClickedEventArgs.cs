/*
 * Passes a clicked link and its analytics key to event handlers; both are fixed at construction.
 */
using System;

namespace Melranex.UI.Controls.Controls.DynamicContent;

/// <summary>
/// A hyperlink token was clicked.
/// </summary>
public class HyperlinkClickedEventArgs : EventArgs
{
    public HyperlinkClickedEventArgs(string link, string analyticsKey)
    {
        Link = link;
        AnalyticsKey = analyticsKey;
    }

    public string Link { get; }

    public string AnalyticsKey { get; }
}
