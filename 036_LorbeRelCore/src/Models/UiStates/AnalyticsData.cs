/*
 * Mutable analytics details for a connection: its analytic type, flags for connecting from pause
 * and for auto-connect retry, and a custom name.
 */
namespace LorbeRel.Core.Models.UiStates
{
    public class AnalyticsData
    {
        public ConnectionAnalyticType ConnectionAnalyticType { get; set; }

        public bool ConnectionFromPause { get; set; }

        public bool AutoConnectRetry { get; set; }

        public string CustomAnalyticName { get; set; }
    }
}
