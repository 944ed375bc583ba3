/*
 * Extension that decides whether a connect origin qualifies for sending analytics.
 */
namespace LorbeRel.Core.Models.Analytics;

public static class ConnectionAnalyticTypeExtensions
{
    /// <summary>
    /// Returns true only for the six listed origins; every other ConnectOrigin value yields false.
    /// </summary>
    public static bool IsValidToSendAnalytics(this ConnectOrigin origin) =>
        origin is ConnectOrigin.App or
            ConnectOrigin.Notification or
            ConnectOrigin.Tray or
            ConnectOrigin.Url or
            ConnectOrigin.Widget or
            ConnectOrigin.Reconnect;
}
