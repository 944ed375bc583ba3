using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a connect triggered when a trusted Wi-Fi disconnect happens.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public sealed class AutoConnectOnTrustedWifiDisconnectNotification : Event
    {
        /// <summary>
        /// Represents if the event has been triggered automatically or manually by the user. 
        /// Possible values: 0 or 1
        /// </summary>
        public string Auto { get; set; }

        /// <summary>
        /// Auto is a string, so "0" or "1" is passed as text, not as a bool.
        /// </summary>
        public AutoConnectOnTrustedWifiDisconnectNotification(string auto)
        {
            Auto = auto;
        }
    }
}
